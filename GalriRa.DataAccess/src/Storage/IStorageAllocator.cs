using Autofac.Features.OwnedInstances;
using System;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for a type that can be used to allocate storage space.
    /// </summary>
    public interface IStorageAllocator
    {
        /// <summary>
        /// Allocates storage space for a given number of bytes in a specific tier.
        /// </summary>
        /// <param name="bytes">The number of bytes to allocate.</param>
        /// <param name="tier">The tier to operate against.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        /// <returns>An owned reservation instance.</returns>
        /// <exception cref="StorageSpaceTierKeyDoesNotExistExeption">The tier provided doesn't exist in the configuration.</exception>
        Owned<IStorageSpaceReservation> Reserve(long bytes, StorageTier tier, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Allocates storage space for a given number of bytes in a specific tier.
        /// </summary>
        /// <param name="bytes">The number of bytes to allocate.</param>
        /// <param name="tier">The tier to operate against.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        /// <returns>An owned reservation instance.</returns>
        /// <exception cref="StorageSpaceTierKeyDoesNotExistExeption">The tier provided doesn't exist in the configuration.</exception>
        Task<Owned<IStorageSpaceReservation>> ReserveAsync(long bytes, StorageTier tier, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Attempts to allocate storage space for a given number of bytes in a specific tier.
        /// </summary>
        /// <param name="bytes">The number of bytes to allocate.</param>
        /// <param name="tier">The tier to operate against.</param>
        /// <returns>True if the storage space was successfuly allocated, otherwise false.</returns>
        /// <exception cref="StorageSpaceTierKeyDoesNotExistExeption">The tier provided doesn't exist in the configuration.</exception>
        bool TryAllocate(long bytes, StorageTier tier);
    }

    /// <summary>
    /// Defines the contract for a storage space reservation that can be used to allocate
    /// free space on a tiered storage medium.
    /// </summary>
    /// <remarks>Disposing of the object releases the reservation.</remarks>
    public interface IStorageSpaceReservation : IDisposable
    {
        /// <summary>
        /// Gets the number of bytes reserved for the current reservation.
        /// </summary>
        long ReservedBytes { get; }

        /// <summary>
        /// Gets the storage tier associated with the reservation.
        /// </summary>
        StorageTier StorageTier { get; }

        /// <summary>
        /// Releases the storage space reservation.
        /// </summary>
        /// <exception cref="InvalidOperationException">The reservation has already been released.</exception>
        /// <remarks>This method is safe to call multiple times.</remarks>
        void Release();
    }
}
