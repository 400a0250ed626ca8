/*
 * Factories for a semaphore with an initial count (default one), a semaphore with an explicit
 * maximum, and Owned guards over a semaphore.
 */
using Autofac.Features.OwnedInstances;

namespace Qualefen.Threading
{
    public delegate ISemaphoreSlim SemaphoreSlimFactory( int initialCount = 1 );
    public delegate Owned<ISemaphoreSlimGuard> SemaphoreSlimGuardFactory( ISemaphoreSlim semaphore );
    public delegate ISemaphoreSlim SemaphoreSlimWithLimitFactory( int initialCount, int maxCount );
}
