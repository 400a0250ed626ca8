using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines the mechanism for logging operations on the local database.
    /// </summary>
    public interface ILocalDbLogger : IDisposable
    {
        /// <summary>
        /// Gets the time of the last synchronisation.
        /// </summary>
        DateTime GetLastSyncTime();

        /// <summary>
        /// Sets the time of the last synchronisation.
        /// </summary>
        bool SetLastSyncTime(DateTime timeStamp);

        /// <summary>
        /// Gets the logged operations.
        /// </summary>
        (DateTime CurrentTimeStamp, IEnumerable<IOperation> Operations) GetOperations();

        /// <summary>
        /// Sets the logged operations.
        /// </summary>
        bool SetOperations(DateTime timestamp, IEnumerable<IOperation> operations);

        /// <summary>
        /// Logs a single operation.
        /// </summary>
        bool InsertOperation(Guid entityId, RepositoryAction actionType, DateTime timeStamp, DocumentType documentType);
    }
}
