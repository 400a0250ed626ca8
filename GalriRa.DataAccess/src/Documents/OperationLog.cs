namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalriRa.Persistence;
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;
    using GalriRa.Tags.Schema;
    using Qualefen.Attributes;

    /// <summary>
    /// Provides a log of live operations that have been performed.
    /// </summary>
    /// <seealso cref="GalriRa.Persistence.Documents.DocumentBase{IOperationLog}" />
    /// <seealso cref="IOperationLog" />
    public class OperationLog : DocumentBase<IOperationLog>, IOperationLog
    {
        /// <summary>
        /// The current version.
        /// </summary>
        public const int CurrentVersion = 2;

        /// <summary>
        /// DateTime(0) with Utc kind is the earliest representable instant, so a fresh log compares
        /// as never synced; being Utc it also passes the kind check the internal constructor
        /// applies to stored timestamps.
        /// </summary>
        private static readonly Lazy<DateTime> s_zeroDateTimeUTC = new Lazy<DateTime>(
            () => new DateTime(0, DateTimeKind.Utc),
            System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Every read and write of m_operations goes through this lock; MergeOperations replaces
        /// the list reference, so readers must lock too or they could see the old list mid-swap.
        /// </summary>
        private readonly object m_lock = new object();
        private List<IOperation> m_operations = new List<IOperation>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationLog"/> class.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="loggedDocumentType">The document type logged.</param>
        /// <param name="operations">The operations.</param>
        /// <param name="attachmentsFactory">The attachments factory.</param>
        /// <exception cref="ArgumentNullException">operations</exception>
        [Obsolete("OperationLog should only be created through Autofac.")]
        public OperationLog(
            Guid userId,
            DocumentType loggedDocumentType,
            IEnumerable<IOperation> operations,
            IAttachmentsCollectionFactory attachmentsFactory)
            : base(userId, DocumentType.OperationLog, CurrentVersion, CurrentVersion, attachmentsFactory)
        {
            // This check runs before any state is set, so a null sequence fails without leaving a
            // half-built log.
            if (operations == null)
            {
                throw new ArgumentNullException(nameof(operations));
            }

            // A new log starts at the zero UTC timestamp rather than DateTime.MinValue, whose kind
            // is Unspecified.
            this.LastSyncTimestamp = s_zeroDateTimeUTC.Value;
            this.LoggedDocumentType = loggedDocumentType;
            // The operations are copied into the log's own list, so later changes to the caller's
            // sequence do not reach the log.
            this.m_operations.AddRange(operations);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationLog"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="modifiedTime">The modified time.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="isLocal">if set to <c>true</c> [is local].</param>
        /// <param name="isCloud">if set to <c>true</c> [is cloud].</param>
        /// <param name="archived">if set to <c>true</c> [archived].</param>
        /// <param name="documentType">The type of {IDocument}.</param>
        /// <param name="version">The {IDocument} version.</param>
        /// <param name="lastSyncTimeStamp">The last sync time stamp.</param>
        /// <param name="loggedDocumentType">The document type logged.</param>
        /// <param name="operations">The operations.</param>
        /// <param name="attachments">The attachments.</param>
        /// <exception cref="System.ArgumentException">Kind must be Utc. - lastSyncTimeStamp</exception>
        /// <exception cref="System.ArgumentNullException">operations</exception>
        internal OperationLog(
            Guid id,
            DateTime modifiedTime,
            Guid userId,
            bool isLocal,
            bool isCloud,
            bool archived,
            DocumentType documentType,
            int version,
            DateTime lastSyncTimeStamp,
            DocumentType loggedDocumentType,
            IEnumerable<IOperation> operations,
            IAttachmentsCollection attachments)
            : base(id, modifiedTime, userId, isLocal, isCloud, archived, documentType, version, CurrentVersion, attachments)
        {
            // Only Utc kind is accepted so that comparisons with operation timestamps and merge
            // timestamps are not skewed by a local offset.
            if (lastSyncTimeStamp.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Kind must be Utc.", nameof(lastSyncTimeStamp));
            }

            this.LastSyncTimestamp = lastSyncTimeStamp;
            this.LoggedDocumentType = loggedDocumentType;
            // This overload does not check operations for null; AddRange throws
            // ArgumentNullException on a null sequence.
            this.m_operations.AddRange(operations);
        }

        /// <summary>
        /// Gets the last sync timestamp.
        /// </summary>
        /// <value>
        /// The last synchronize timestamp.
        /// </value>
        public DateTime LastSyncTimestamp { get; private set; }

        /// <summary>
        /// Gets an array of operations.
        /// </summary>
        /// <value>
        /// The operations.
        /// </value>
        public IEnumerable<IOperation> Operations
        {
            get
            {
                IEnumerable<IOperation> array;
                lock (this.m_lock)
                {
                    // A snapshot array is returned so callers can enumerate while other threads
                    // insert or merge without invalidating the enumerator.
                    array = this.m_operations.ToArray();
                }

                return array;
            }
        }

        /// <summary>
        /// Gets the document type logged.
        /// </summary>
        /// <value>
        /// The type of the logged document.
        /// </value>
        public DocumentType LoggedDocumentType { get; }

        /// <summary>
        /// Merges the operations.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="operations">The operations.</param>
        /// <exception cref="System.ArgumentException">Must be a UTC timestamp. - timestamp</exception>
        public void MergeOperations(DateTime timestamp, IEnumerable<IOperation> operations)
        {
            // Arguments are checked before taking the lock so a bad call never touches the list.
            if (operations == null)
            {
                throw new ArgumentNullException(nameof(operations));
            }

            if (timestamp.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Must be a UTC timestamp.", nameof(timestamp));
            }

            lock (this.m_lock)
            {
                // Operations older than the timestamp are dropped and those at or after it are
                // kept, then the incoming batch is appended. For example, with operations at 10:00
                // and 10:05 and a merge at 10:03, only 10:05 survives, followed by the new ones.
                // Duplicates are not removed, and order is kept rather than sorted.
                var x = this.m_operations.Where(o => o.Timestamp >= timestamp).ToList();
                x.AddRange(operations);
                // The list is built separately and swapped in whole, so a failure while
                // enumerating the incoming operations leaves the old list in place.
                this.m_operations = x;
            }
        }

        /// <summary>
        /// Inserts an operation into the log.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <exception cref="System.ArgumentNullException">operation</exception>
        public void InsertOperation(IOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            // This lock orders the append against merges and snapshots; an insert that lands after
            // a merge is kept whatever its timestamp.
            lock (this.m_lock)
            {
                this.m_operations.Add(operation);
            }
        }

        /// <summary>
        /// Performs the <see cref="IDocument.Update(IDocument)" /> operation on a given <paramref name="other" /> after the <paramref name="other" /> argument had been validated.
        /// </summary>
        /// <param name="other">The other document, already validated.</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void OnUpdate([ValidatedNotNull] IOperationLog other) => throw new NotSupportedException();
    }
}
