/*
 * Hands out one semaphore per key, creating it with the factory the first time a key is seen, so
 * callers with the same key wait on each other while different keys proceed independently. Because
 * the cache is wrapped in Lazy, it is only built on the first EnterAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Qualefen.Caching;

namespace Qualefen.Threading
{
    public class SemaphoreRepository<TKey> : ISemaphoreRepository<TKey>
    {
        public SemaphoreRepository(Lazy<IConcurrentWeakReferenceCache<TKey, ISemaphoreSlim>> semaphoreSlimCache, Func<ISemaphoreSlim> semaphoreSlimFactory)
        {
            m_semaphoreSlimCache = semaphoreSlimCache ?? throw new ArgumentNullException(nameof(semaphoreSlimCache));
            m_semaphoreSlimFactory = semaphoreSlimFactory ?? throw new ArgumentNullException(nameof(semaphoreSlimFactory));
        }

        public Task<Owned<ISemaphoreSlimGuard>> EnterAsync(TKey key, CancellationToken cancellationToken = default)
            => m_semaphoreSlimCache.Value.GetOrAdd(key, m_semaphoreSlimFactory).EnterAsync(cancellationToken);
        
        private readonly Lazy<IConcurrentWeakReferenceCache<TKey, ISemaphoreSlim>> m_semaphoreSlimCache;
        private readonly Func<ISemaphoreSlim> m_semaphoreSlimFactory;
    }
}
