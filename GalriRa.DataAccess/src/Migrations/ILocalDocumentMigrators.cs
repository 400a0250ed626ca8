using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.Migrations
{
    /// <summary>
    /// Converts a document's modified time from UTC ticks to Unix epoch seconds.
    /// </summary>
    public interface ILocalDocumentModifiedTimeMigrator<TInternalDocument> : ILocalDocumentMigrator<TInternalDocument>
        where TInternalDocument : DocumentBase
    {
    }

    /// <summary>
    /// Moves a document's attachment names into versioned attachment records.
    /// </summary>
    public interface ILocalDocumentAttachmentsV2Migrator<TInternalDocument> : ILocalDocumentMigrator<TInternalDocument>
        where TInternalDocument : DocumentBase
    {
    }

    /// <summary>
    /// Sets or clears an outing's re-import flag.
    /// </summary>
    public interface ILocalOutingReImportMigrator<TInternalDocument> : ILocalDocumentMigrator<TInternalDocument>
        where TInternalDocument : DocumentBase
    {
    }

    /// <summary>
    /// Gives an outing its default name and its local created time.
    /// </summary>
    public interface ILocalUnnamedAndLocalCreatedTimeOutingMigrator : ILocalDocumentMigrator<InternalDocuments.Outing>
    {
    }
}
