/*
 * Hands out semaphores keyed by string, taken from a lazily created weak-reference cache and made
 * by the given factory; the statistic provider keys it by channel alias tag.
 */
using System;
using Qualefen.Caching;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class StatisticsSemaphoreRepository : SemaphoreRepository<string>, IStatisticsSemaphoreRepository
    {
        public StatisticsSemaphoreRepository( Lazy<IConcurrentWeakReferenceCache<string, ISemaphoreSlim>> semaphoreSlimCache, Func<ISemaphoreSlim> semaphoreSlimFactory ) : base( semaphoreSlimCache, semaphoreSlimFactory )
        {
        }
    }
}
