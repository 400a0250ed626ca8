/*
 * Keyed semaphores: EnterAsync waits on the semaphore for a key and returns an Owned guard, and
 * the wait can be cancelled.
 */
using Autofac.Features.OwnedInstances;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ISemaphoreRepository<in TKey>
    {
        Task<Owned<ISemaphoreSlimGuard>> EnterAsync( TKey key, CancellationToken cancellationToken = default );
    }
}
