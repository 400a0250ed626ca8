/*
 * Keeps one operation log per user and logged document type in a LiteDB collection, so that local
 * changes can be tracked for syncing. The log is loaded lazily on first use, or created and
 * inserted when none exists. It is then cached in memory until the session user changes. Every
 * read and write of the cached log happens under one lock. The writing methods change the log,
 * translate it to its stored form and update the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.DataAccess.Sessions;
using GalriRa.Persistence.Documents;
using Qualefen;
using Qualefen.Extensions;
using LiteDB;
using OperationLog = GalriRa.DataAccess.InternalDocuments.OperationLog;

namespace GalriRa.DataAccess.LocalStorage;

public class LiteDbLogger : ILocalDbLogger
{
    /// <summary>
    /// Tick zero in UTC, returned when no operation log is available.
    /// </summary>
    private static readonly DateTime s_defaultLastSyncTime = new(0, DateTimeKind.Utc);
    private readonly object m_operationLoggerLock = new();
    private readonly DocumentType m_loggedDocumentType;
    private readonly IUserIdSession m_userIdSession;
    private readonly IOperationLogTranslator m_operationLogTranslator;
    private IOperationLog m_operationLog;
    private readonly OperationLogFactory m_operationLogFactory;
    private readonly OperationFactory m_operationFactory;
    private readonly ILiteCollection<OperationLog> m_collection;
    private bool m_isDisposed;

    public LiteDbLogger(DocumentType loggedDocumentType,
                        ILiteDBContext dbContext,
                        IUserIdSession userIdSession,
                        IOperationLogTranslator operationLogTranslator,
                        OperationLogFactory operationLogFactory,
                        OperationFactory operationFactory)
    {
        dbContext.ThrowIfNull();
        m_loggedDocumentType = loggedDocumentType;
        m_userIdSession = userIdSession.ThrowIfNull();
        m_operationLogTranslator = operationLogTranslator.ThrowIfNull();
        m_operationLogFactory = operationLogFactory.ThrowIfNull();
        m_operationFactory = operationFactory.ThrowIfNull();
        m_collection = dbContext.Instance.GetCollection<OperationLog>();
        // The subscription drops the cached log when the user changes; Dispose removes it.
        m_userIdSession.Current.ValueChanged += m_userIdSession_Current_ValueChanged;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public DateTime GetLastSyncTime()
    {
        IOperationLog operationLog;

        lock (m_operationLoggerLock)
        {
            operationLog = GetOperationLog();
        }

        if (operationLog is null)
        {
            return s_defaultLastSyncTime;
        }

        return operationLog.LastSyncTimestamp;
    }

    public bool SetLastSyncTime(DateTime timeStamp)
    {
        bool result;

        lock (m_operationLoggerLock)
        {
            IOperationLog operationLog = GetOperationLog();
            OperationLog internalOperationLog = m_operationLogTranslator.TranslateTo(operationLog);
            // Written as ticks. The cached log is replaced only when the collection update
            // succeeds.
            internalOperationLog.LastSyncTimeStamp = timeStamp.Ticks;
            result = m_collection.Update(internalOperationLog);

            if (result)
            {
                m_operationLog = m_operationLogTranslator.TranslateFrom(internalOperationLog);
            }
        }

        return result;
    }

    public (DateTime CurrentTimeStamp, IEnumerable<IOperation> Operations) GetOperations()
    {
        IEnumerable<IOperation> operations;
        DateTime timeStamp;

        lock (m_operationLoggerLock)
        {
            // The timestamp and the array copy are taken together under the lock, so the caller
            // gets a snapshot that later inserts cannot change.
            timeStamp = DateTime.UtcNow;
            operations = GetOperationLog()?.Operations?.ToArray() ?? Array.Empty<IOperation>();
        }

        return (timeStamp, operations);
    }

    public bool SetOperations(DateTime timestamp, IEnumerable<IOperation> operations)
    {
        bool result;

        lock (m_operationLoggerLock)
        {
            IOperationLog operationLog = GetOperationLog();
            // The cached log is changed in memory before the write, so it keeps the merge even
            // when Update returns false.
            operationLog.MergeOperations(timestamp, operations);

            result = m_collection.Update(m_operationLogTranslator.TranslateTo(operationLog));
        }

        return result;
    }

    /// <summary>
    /// Only entityId, actionType and timeStamp go into the new operation. The log it lands in is
    /// the one for this logger's own document type.
    /// </summary>
    public bool InsertOperation(Guid entityId, RepositoryAction actionType, DateTime timeStamp, DocumentType documentType)
    {
        bool result;

        lock (m_operationLoggerLock)
        {
            IOperationLog operationLog = GetOperationLog();

            IOperation operation = m_operationFactory(entityId, actionType, timeStamp);
            operationLog.InsertOperation(operation);

            result = m_collection.Update(m_operationLogTranslator.TranslateTo(operationLog));
        }

        return result;
    }

    /// <summary>
    /// Callers must hold m_operationLoggerLock, because this method reads and assigns the cached
    /// field.
    /// </summary>
    private IOperationLog GetOperationLog()
    {
        IOperationLog result;

        if (m_operationLog is null)
        {
            Guid userId = m_userIdSession.Current.Value;
            // Matches on the user id string, the logged document type and the OperationLog
            // document type, so each user and type pair resolves to a single log.
            var query = Query.And(Query.EQ(nameof(OperationLog.UserId), userId.ToSerializationString()),
                                  Query.EQ(nameof(OperationLog.LoggedDocumentType),
                                           (int)m_loggedDocumentType),
                                  Query.EQ(nameof(OperationLog.DocumentType),
                                           (int)DocumentType.OperationLog));
            OperationLog internalOperationLog = m_collection.FindOne(query);

            if (internalOperationLog is null)
            {
                // A missing log is created empty and inserted right away, so the Update calls that
                // follow have a row to replace.
                result = m_operationLogFactory(userId, m_loggedDocumentType, Enumerable.Empty<IOperation>());
                internalOperationLog = m_operationLogTranslator.TranslateTo(result);
                m_collection.Insert(internalOperationLog);
            }
            else
            {
                result = m_operationLogTranslator.TranslateFrom(internalOperationLog);
            }

            m_operationLog = result;
        }
        else
        {
            result = m_operationLog;
        }

        return result;
    }

    /// <summary>
    /// Clears the cache under the lock, so the next call loads or creates the log for the new user.
    /// </summary>
    private void m_userIdSession_Current_ValueChanged(object sender, ValueChangedEventArgs<Guid> e)
    {
        lock (m_operationLoggerLock)
        {
            if (m_operationLog is not null)
            {
                m_operationLog = null;
            }
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        // The m_isDisposed flag makes repeated Dispose calls do nothing after the first
        // unsubscribe.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_userIdSession.Current.ValueChanged -= m_userIdSession_Current_ValueChanged;
        }
    }
}
