using System;
using Autofac.Features.OwnedInstances;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.DataAccess.Storage
{
    /// <inheritdoc />
    public class StorageSpaceReservation : IStorageSpaceReservation
    {
        private bool m_isDisposed;
        private readonly Owned<ISemaphoreSlimGuard> m_awaitedGuard;

        /// <summary>
        /// Creates a new <see cref="StorageSpaceReservation"/> instance.
        /// </summary>
        /// <param name="awaitedGuard">The awaited guard that handles locking the semaphore till disposing
        /// this class.</param>
        /// <param name="reservedBytes">The bytes reserved at the point of reservation of storage space.</param>
        /// <param name="tier">The storage tier of the reservation.</param>
        public StorageSpaceReservation(Owned<ISemaphoreSlimGuard> awaitedGuard, long reservedBytes,
            StorageTier tier)
        {
            m_awaitedGuard = awaitedGuard.ThrowIfNull(nameof(awaitedGuard));
            ReservedBytes = reservedBytes;
            StorageTier = tier;
        }

        #region Implementation of IDisposable

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // The non-short-circuit & evaluates both sides, which is harmless for bools. Only the
            // first disposing call disposes the guard.
            if (!m_isDisposed & disposing)
            {
                m_isDisposed = true;

                // Disposing the owned guard releases the semaphore held for this reservation and
                // any lifetime scope that came with it.
                m_awaitedGuard.Dispose();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Implementation of IStorageSpaceReservation

        /// <inheritdoc />
        public long ReservedBytes { get; private set; }

        /// <inheritdoc />
        public StorageTier StorageTier { get; }

        /// <inheritdoc />
        public void Release()
        {
            // The semaphore is released before disposal, and ReservedBytes drops to 0 to show
            // nothing is reserved. Release does not mark the reservation disposed, so a later
            // Dispose still disposes the guard.
            m_awaitedGuard.Value.Release();
            ReservedBytes = 0;
        }

        #endregion
    }
}
