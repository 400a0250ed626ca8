using System;
using System.ComponentModel;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines an operation performed on a repository entity.
    /// </summary>
    public interface IOperation
    {
        /// <summary>
        /// Gets the identifier of the entity.
        /// </summary>
        Guid EntityId { get; }

        /// <summary>
        /// Gets the action performed.
        /// </summary>
        RepositoryAction Action { get; }

        /// <summary>
        /// Gets the time of the operation.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Updates the time of the operation.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void UpdateTimestamp(DateTime timestamp);
    }
}
