using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Services
{
    /// <summary>
    /// Defines the contract for a service that is used to implement local-device
    /// capabilities of an online account.
    /// </summary>
    public interface ILocalAccountService
    {
        /// <summary>
        /// Deletes all documents and data stored locally that corresponds with the provided userId.
        /// </summary>
        /// <param name="userId">The ID of the user to delete all locally-stored data for.</param>
        /// <param name="deleteOutingVideosCallback">A callback that can be used by the system to notify
        /// of a need to delete video data. This is necessary as the local services cannot be aware of
        /// the applications containing them.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        /// <returns>A <see cref="Task"/> that represents the asynchronous operation.</returns>
        Task DeleteLocalDataAsync(Guid userId, Func<Guid, CancellationToken, Task> deleteOutingVideosCallback, CancellationToken cancellationToken = default(CancellationToken));
    }
}
