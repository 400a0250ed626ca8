/*
 * Records an action on an entity, identified by a Guid, at a UTC moment. Both the constructor and
 * UpdateTimestamp throw ArgumentException for any DateTime whose Kind is not Utc, so Timestamp
 * always holds a UTC value. Timestamp is the only member that can change after construction.
 */
namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.ComponentModel;

    public class Operation : IOperation
    {
        public Operation(Guid entityId, RepositoryAction actionType, DateTime timestamp)
        {
            if(timestamp.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Kind must be Utc.", nameof(timestamp));
            }

            EntityId = entityId;
            Action = actionType;
            Timestamp = timestamp;
        }

        public Guid EntityId { get; }

        public RepositoryAction Action { get; }

        /// <inheritdoc />
        public DateTime Timestamp { get; private set; }

        /// <inheritdoc />
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateTimestamp(DateTime timestamp)
        {
            if(timestamp.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Kind must be Utc.", nameof(timestamp));
            }

            Timestamp = timestamp;
        }
    }
}
