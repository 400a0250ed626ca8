/*
 * Hands out cached requesters for single statistics. On a cache miss, the statistic provider is
 * loaded from the injected outing data provider using the configuration's aliased descriptor. When
 * the provider loads, one of two factories builds the requester from the scope, provider, trigger
 * factory and unit: the percentage factory for time-percentage-threshold descriptors, and the
 * general factory for the rest. When the provider does not load, the factory yields null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using Qualefen.Caching;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IStatisticRequesterRepository" />
    public class StatisticRequesterRepository : IStatisticRequesterRepository
    {
        /// <summary>
        /// Keyed by the statistic configuration, so that type's equality decides which callers
        /// share a requester; the cache itself is created on first access.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IStatisticConfiguration, IStatisticRequester>> m_requesterCache;
        private readonly IOutingDataProvider                               m_outingDataProvider;
        private readonly PercentageStatisticRequesterFactory               m_percentageStatisticRequesterFactory;
        private readonly StatisticRequesterFactory                         m_requesterFactory;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public StatisticRequesterRepository(IOutingDataProvider outingDataProvider, StatisticRequesterFactory requesterFactory, PercentageStatisticRequesterFactory percentageStatisticRequesterFactory, Lazy<IConcurrentWeakReferenceCache<IStatisticConfiguration, IStatisticRequester>> requesterCache)
        {
            m_outingDataProvider               = outingDataProvider               ?? throw new ArgumentNullException(nameof(outingDataProvider));
            m_requesterFactory                 = requesterFactory                 ?? throw new ArgumentNullException(nameof(requesterFactory));
            m_percentageStatisticRequesterFactory = percentageStatisticRequesterFactory ?? throw new ArgumentNullException(nameof(percentageStatisticRequesterFactory));
            m_requesterCache                   = requesterCache                   ?? throw new ArgumentNullException(nameof(requesterCache));
        }

        /// <inheritdoc cref="IStatisticRequesterRepository.GetAsync" />
        public async Task<IStatisticRequester?> GetAsync(IStatisticConfiguration configuration, CancellationToken cancellationToken = default)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            var requester = await m_requesterCache.Value.GetOrAddAsync(configuration, async () =>
            {
                IStatisticRequester? requester = null;
                
                // Loading uses the aliased descriptor, whose source channels are resolved for the
                // outing, while the type test below uses the unaliased descriptor.
                var statisticProvider = await m_outingDataProvider.LoadStatisticProviderAsync(configuration.AliasedStatisticDescriptor, cancellationToken).ConfigureAwait(false);
                if (!(statisticProvider is null))
                {
                    // The branch follows the descriptor's runtime type: a descriptor implementing
                    // ITimePercentageThresholdStatisticDescriptor goes to the percentage factory,
                    // and both factories take the same four arguments.
                    if (configuration.StatisticDescriptor is ITimePercentageThresholdStatisticDescriptor)
                        requester = m_percentageStatisticRequesterFactory(configuration.Scope, statisticProvider, configuration.CalculationTriggerFactory, configuration.UnitTag);
                    else
                        requester = m_requesterFactory(configuration.Scope, statisticProvider, configuration.CalculationTriggerFactory, configuration.UnitTag);
                }
                return requester;
            }).ConfigureAwait(false);

            return requester;
        }
        
    }
}
