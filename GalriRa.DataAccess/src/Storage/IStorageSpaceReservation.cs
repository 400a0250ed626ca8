/*
 * Factory delegate that builds an owned space reservation from an owned semaphore guard, a byte
 * count and a storage tier.
 */
using Autofac.Features.OwnedInstances;

namespace GalriRa.DataAccess.Storage
{
    using Qualefen.Threading;

    public delegate Owned<IStorageSpaceReservation> StorageSpaceReservationFactory(Owned<ISemaphoreSlimGuard> awaitedGuard, long reservedBytes, StorageTier tier);
}
