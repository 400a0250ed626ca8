/*
 * Hands out cached comparison requesters that compare a statistic over one outing span with the
 * same statistic over a reference span. On a cache miss, the factory loads the primary provider
 * and then the reference provider, each through TryLoadProviderAsync. That method aliases the
 * descriptor for the span's outing, loads the provider and rejects it when the units database says
 * the requested unit does not suit the provider's quantity. A requester is built only when both
 * providers load; otherwise the caller receives false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IStatisticComparisonRequesterRepository" />
    public class StatisticComparisonRequesterRepository : IStatisticComparisonRequesterRepository
    {
        /// <summary>
        /// Lazy, so the units database service is resolved on first access, which happens only at
        /// the unit check after a provider has loaded.
        /// </summary>
        private readonly Lazy<IUnitsDatabaseService> m_unitsDatabaseService;
        private readonly StatisticComparisonValueRequesterFactory          m_requesterFactory;
        /// <summary>
        /// Used only to derive the aliased statistic descriptor for each span's outing; the
        /// configuration it returns is not kept.
        /// </summary>
        private readonly StatisticConfigurationFactory                     m_statisticConfigurationFactory;
        /// <summary>
        /// Keyed by the comparison configuration, so that type's equality decides which callers
        /// share a requester.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IStatisticComparisonConfiguration, IStatisticComparisonValueRequester>> m_requesterCache;
        private readonly Lazy<ILogger>                                     m_logger;

        /// <summary>
        /// Each dependency is checked for null here, so a missing registration fails at
        /// construction rather than on first use.
        /// </summary>
        [Obsolete("Instantiate via Autofac")]
        public StatisticComparisonRequesterRepository(Lazy<IUnitsDatabaseService> unitsDatabaseService, StatisticComparisonValueRequesterFactory requesterFactory, StatisticConfigurationFactory configurationFactory, Lazy<IConcurrentWeakReferenceCache<IStatisticComparisonConfiguration, IStatisticComparisonValueRequester>> requesterCache, Lazy<ILogger> logger)
        {
            m_unitsDatabaseService          = unitsDatabaseService ?? throw new ArgumentNullException(nameof(unitsDatabaseService));
            m_requesterFactory              = requesterFactory     ?? throw new ArgumentNullException(nameof(requesterFactory));
            m_statisticConfigurationFactory = configurationFactory ?? throw new ArgumentNullException(nameof(configurationFactory));
            m_requesterCache                = requesterCache       ?? throw new ArgumentNullException(nameof(requesterCache));
            m_logger                        = logger               ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc cref="IStatisticComparisonRequesterRepository.TryGetSubRangeStatisticComparisonValueRequesterAsync" />
        public async ValueTask<(bool, IStatisticComparisonValueRequester)> TryGetSubRangeStatisticComparisonValueRequesterAsync(IStatisticComparisonConfiguration statisticComparisonConfiguration, CancellationToken cancellationToken = default)
        {
            if (statisticComparisonConfiguration is null)
                throw new ArgumentNullException(nameof(statisticComparisonConfiguration));

            // The factory below runs only when the cache has no requester for this configuration;
            // it captures cancellationToken, so cancelling affects both provider loads.
            var requester = await m_requesterCache.Value.GetOrAddAsync(statisticComparisonConfiguration, async () =>
            {
                IStatisticComparisonValueRequester? requester = null;

                var (didLoadPrimary, primaryProvider) =
                    await TryLoadProviderAsync(statisticComparisonConfiguration.PrimaryOutingDataSpan,
                            statisticComparisonConfiguration.StatisticDescriptor,
                            statisticComparisonConfiguration.UnitTag,
                            cancellationToken)
                       .ConfigureAwait(false);
                // The reference span is loaded only after the primary succeeds, so a failed
                // primary skips the second load entirely.
                if (didLoadPrimary)
                {
                    var (didLoadReference, referenceProvider) =
                        await TryLoadProviderAsync(statisticComparisonConfiguration.ReferenceOutingDataSpan,
                                statisticComparisonConfiguration.StatisticDescriptor,
                                statisticComparisonConfiguration.UnitTag,
                                cancellationToken)
                           .ConfigureAwait(false);
                    // Both providers are non-null here because TryLoadProviderAsync returns true
                    // only with a non-null provider, which is what justifies the null-forgiving
                    // operators.
                    if (didLoadReference)
                        requester = m_requesterFactory(statisticComparisonConfiguration.PrimaryOutingDataSpan.SubRange,
                                                       statisticComparisonConfiguration.ReferenceOutingDataSpan.SubRange,
                                                       primaryProvider!,
                                                       referenceProvider!,
                                                       s_delaylessCalculationTriggerFactory,
                                                       statisticComparisonConfiguration.UnitTag);
                }

                return requester;
            }).ConfigureAwait(false);

            // A null requester, from either load failing, becomes (false, default).
            if (!(requester is null))
                return (true, requester);

            return (false, default!);
        }

        /// <summary>
        /// This is a calculation trigger factory that ignores delays when signalling for a calculation and just proceeds right away.
        /// </summary>
        private static readonly StatisticCalculationTriggerFactory s_delaylessCalculationTriggerFactory = 
            new StatisticCalculationTriggerFactory(() => null!);

        /// <summary>
        /// Returns (true, provider) only when the span's outing data provider yields a provider
        /// whose quantity accepts the requested unit; a null load or a rejected unit both give
        /// (false, null).
        /// </summary>
        private async Task<(bool DidLoad, IStatisticProvider? StatisticProvider)> TryLoadProviderAsync(IOutingDataSpan outingDataSpan, IStatisticDescriptor statisticDescriptor,
                                                                          UnitTag unitTag, CancellationToken cancellationToken)
        {
            // The configuration is built only for its AliasedStatisticDescriptor, whose source
            // channels are mapped through the aliaser for this span's outing, so one descriptor
            // can resolve to different channels in the primary and reference outings.
            var statisticConfiguration = m_statisticConfigurationFactory(statisticDescriptor, s_delaylessCalculationTriggerFactory, unitTag, outingDataSpan.SubRange, outingDataSpan.OutingDataProvider.Outing);
            var statisticProvider = await outingDataSpan.OutingDataProvider.LoadStatisticProviderAsync(statisticConfiguration.AliasedStatisticDescriptor, cancellationToken).ConfigureAwait(false);
            if (!(statisticProvider is null))
            {
                // The provider's own unit tag is wrapped as a quantity and checked against the
                // requested unit; on a mismatch the provider is dropped and a warning is logged
                // instead of throwing.
                var unit = new QuantityTag(statisticProvider.UnitTag);
                if (!m_unitsDatabaseService.Value.IsValidUnit(unit, unitTag))
                {
                    statisticProvider = null;

                    m_logger.Value.Log(LogSeverity.Warning, $@"The unit '{unitTag}' is invalid for quantity '{unit}'.", nameof(TryLoadProviderAsync));
                }
            }

            var didLoad = !(statisticProvider is null);
            return (didLoad, statisticProvider);
        }

    }
}
