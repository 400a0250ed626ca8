using GalriRa.Persistence.Documents;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Factory for creating <see cref="ILocalDbLogger"/>s.
    /// </summary>
    public delegate ILocalDbLogger LocalDbLoggerFactory(DocumentType loggedDocumentType);
}
