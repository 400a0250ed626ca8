using Qualefen.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Sessions
{
    /// <summary>
    /// Defines the contract for a session that is used to store the ID of the current user.
    /// </summary>
    public interface IUserIdSession
    {
        /// <summary>
        /// Gets the ID of the current user.
        /// </summary>
        IReadOnlyNotifiableValue<Guid> Current { get; }

        /// <summary>
        /// Updates the user ID session to contain the provided user ID.
        /// </summary>
        /// <param name="userId">The ID of the user to store in the session.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        void Update(Guid userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Asynchronously updates the user ID session to contain the provided user ID.
        /// </summary>
        /// <param name="userId">The ID of the user to store in the session.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        ValueTask UpdateAsync(Guid userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Clears the current user ID asynchronously.
        /// </summary>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        ValueTask ClearAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Clears the user ID from the session.
        /// </summary>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        void Clear(CancellationToken cancellationToken = default(CancellationToken));
    }
}
