using System;
using System.Collections.Generic;
using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a synchronisable log of repository operations.
    /// </summary>
    [DocumentType(DocumentType.OperationLog)]
    public interface IOperationLog : ISyncable<IOperationLog>, ISyncable, ICloudDocument, IIdentifiable<Guid>, ICanModify<DateTime>, ICanArchive, ILocalDocument, IHasAttachments
    {
        /// <summary>
        /// Gets the time of the last synchronisation.
        /// </summary>
        DateTime LastSyncTimestamp { get; }

        /// <summary>
        /// Gets the logged operations.
        /// </summary>
        IEnumerable<IOperation> Operations { get; }

        /// <summary>
        /// Gets the type of the logged documents.
        /// </summary>
        DocumentType LoggedDocumentType { get; }

        /// <summary>
        /// Merges <paramref name="operations"/> into the log.
        /// </summary>
        void MergeOperations(DateTime timestamp, IEnumerable<IOperation> operations);

        /// <summary>
        /// Inserts a single operation.
        /// </summary>
        void InsertOperation(IOperation operation);
    }
}
