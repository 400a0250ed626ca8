/*
 * Imposes no storage limit. TryAllocate succeeds for any byte count and tier, including zero or
 * negative, while both reservation methods throw NotSupportedException.
 */
using GalriRa.DataAccess.Storage;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Apex.Core.Persistence;



/// <summary>
/// No storage limits for now
/// </summary>
[ExcludeFromCodeCoverage]
public class StorageAllocator : IStorageAllocator
{
    public Owned<IStorageSpaceReservation> Reserve(long bytes, StorageTier tier, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }

    public Task<Owned<IStorageSpaceReservation>> ReserveAsync(long bytes, StorageTier tier, CancellationToken cancellationToken = default)
    {
        // Throws at the call rather than returning a faulted task.
        throw new NotSupportedException();
    }

    public bool TryAllocate(long bytes, StorageTier tier)
    {
        return true;
    }
}
