/*
 * Rewrites operation logs stored before version 1 into the current shape, which records the logged
 * document type. The nested legacy OperationLog and Operation classes read the old layout, where
 * each operation carried its own DocumentType. Each old log becomes a new log holding only its
 * outing operations, with its sync timestamp reset. The old record is then deleted by id and
 * inserted again as the current type.
 */
using GalriRa.DataAccess.LocalStorage;
using GalriRa.Persistence.InternalDocuments;
using Qualefen.Data;
using Query = LiteDB.Query;

namespace GalriRa.DataAccess.Migrations;

public class OperationLogLoggedDocumentTypeMigration : IMigrationActivity
{
    private readonly ILogger m_logger;
    private readonly ILiteCollection<OperationLog> m_legacyCollection;
    private readonly ILiteCollection<InternalDocuments.OperationLog> m_collection;
    /// <summary>
    /// Logs below this version are migrated, and each new log is given this version so a later run
    /// doesn't select it again.
    /// </summary>
    private const int s_versionWithLoggedDocumentType = 1;
    /// <summary>
    /// Only operations whose DocumentType equals this value are carried into the new log, and the
    /// same value becomes LoggedDocumentType.
    /// </summary>
    private const int s_outingDocument = 0;
    /// <summary>
    /// new DateTime(0, DateTimeKind.Utc).Ticks is 0, so every migrated log gets a LastSyncTimeStamp
    /// of zero.
    /// </summary>
    private static readonly long s_zeroUtcTicks = new DateTime(0, DateTimeKind.Utc).Ticks;

    /// <summary>
    /// Derives from the current log type but declares Operations with the legacy operation type, so
    /// each stored entry's DocumentType is read.
    /// </summary>
    internal sealed class OperationLog : InternalDocuments.OperationLog
    {
        public List<Operation> Operations { get; set; } = new();
    }

    internal sealed class Operation : InternalDocuments.Operation
    {
        public int DocumentType { get; set; }
    }

    public OperationLogLoggedDocumentTypeMigration(ILiteDBContext liteDBContext, ILogger logger)
    {
        if (liteDBContext == null)
            throw new ArgumentNullException(nameof(liteDBContext));
        m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Both classes are named OperationLog, and LiteDB names a collection after its type by
        // default. So both handles reach the same stored records, which is why the old record is
        // deleted before the new one with the same id is inserted.
        m_legacyCollection = liteDBContext.Instance.GetCollection<OperationLog>();
        m_collection = liteDBContext.Instance.GetCollection<InternalDocuments.OperationLog>();
    }


    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        var operationLogsToMigrate = m_legacyCollection.Find(Query.LT(nameof(DocumentBase.Version), s_versionWithLoggedDocumentType));

        var updatedDocCounter = 0;
        foreach (var operationLog in operationLogsToMigrate)
        {
            // we didn't log before, and since we only have outings and tracks, and we don't have
            // support for tracks in any version, they all belong to outings
            var operations = operationLog.Operations
                .Where(o => o.DocumentType == s_outingDocument)
                .Select(o => new InternalDocuments.Operation
                {
                    Action = o.Action,
                    EntityId = o.EntityId,
                    Timestamp = o.Timestamp,
                })
                .ToList();

            // with logged document type
            var newOperationLog = new InternalDocuments.OperationLog
            {
                Id = operationLog.Id,
                ModifiedTime = operationLog.ModifiedTime,
                UserId = operationLog.UserId,
                IsLocal = operationLog.IsLocal,
                IsCloud = operationLog.IsCloud,
                Deleted = operationLog.Deleted,
                Version = s_versionWithLoggedDocumentType,
                DocumentType = operationLog.DocumentType,
                Attachments = operationLog.Attachments,
                LastSyncTimeStamp = s_zeroUtcTicks,
                Operations = operations,
                LoggedDocumentType = s_outingDocument,
            };

            // The delete has to come first because the insert reuses the same id.
            m_legacyCollection.Delete(operationLog.Id);
            m_collection.Insert(newOperationLog);

            updatedDocCounter++;
        }

        // The count is logged only when at least one log was rewritten.
        if (updatedDocCounter > 0)
            m_logger.Log(LogSeverity.Information, $"Updated {updatedDocCounter} operation log(s) to include the logged document type.");

        // Always returns true; errors surface only as exceptions.
        return Task.FromResult(true);
    }
}
