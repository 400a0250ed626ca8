/*
 * Brings stored documents of one type up to the latest version. It loads every document whose
 * Version is missing or lower than the configured latest, hands the whole batch to the injected
 * migration, and writes the batch back with one update call. It then logs the count, and it
 * returns true unless an exception is thrown.
 */
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Sync.Migration;
using GalriRa.Persistence.InternalDocuments;
using Qualefen.Data;
using Query = LiteDB.Query;

namespace GalriRa.DataAccess.Migrations;

public class LocalDocumentMigrationService<TInternalDocument> : IMigrationActivity
    where TInternalDocument : DocumentBase
{
    /// <summary>
    /// Documents below this version, or with no version at all, are selected for migration.
    /// </summary>
    private readonly int m_latestDocumentVersion;
    private readonly ILocalDocumentMigration<TInternalDocument> m_localDocumentMigration;
    private readonly ILogger m_logger;

    private readonly ILiteCollection<TInternalDocument> m_collection;

    private readonly string m_typeName;

    public LocalDocumentMigrationService(int latestDocumentVersion, ILiteDBContext liteDBContext, ILocalDocumentMigration<TInternalDocument> localDocumentMigration, ILogger logger)
    {
        if (liteDBContext == null)
            throw new ArgumentNullException(nameof(liteDBContext));

        m_latestDocumentVersion = latestDocumentVersion;
        m_localDocumentMigration = localDocumentMigration ?? throw new ArgumentNullException(nameof(localDocumentMigration));
        m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

        m_collection = liteDBContext.Instance.GetCollection<TInternalDocument>();

        // The type name is used only in the log message.
        m_typeName = typeof(TInternalDocument).Name;
    }

    /// <summary>
    /// Example: with a latest version of 3, documents with Version 1, 2 or none are migrated, and
    /// version-3 documents are left alone.
    /// </summary>
    public async Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        // find all documents with an old version (or none, because old style documents weren't
        // versioned at all to begin with):
        var localDocuments = m_collection
            .Find(Query.Or(Query.EQ(@"Version", null), Query.LT(@"Version", m_latestDocumentVersion)))
            .ToList();

        // only perform an update when documents were actually found
        if (localDocuments.Count > 0)
        {
            // The migration works on the loaded list, and the update that follows writes whatever
            // that list then holds, matched by document id.
            await m_localDocumentMigration
                .MigrateAsync(localDocuments, m_latestDocumentVersion)
                .ConfigureAwait(false);

            // update all migrated outings in the local DB:
            m_collection.Update(localDocuments);

            // This line is only reached when at least one document matched, so an up-to-date
            // collection logs nothing.
            m_logger.Log(LogSeverity.Information, $"Migrated {localDocuments.Count} legacy {m_typeName}(s) to version {m_latestDocumentVersion}.");
        }

        return true;
    }
}
