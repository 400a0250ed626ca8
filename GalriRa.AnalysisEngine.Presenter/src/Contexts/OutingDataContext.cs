/*
 * Wraps an outing data provider to expose the outing's name, creation time, duration and distance,
 * and to fetch its properties and statistic requesters. Creation time and duration are copied from
 * the provider at construction. Distance stays zero until InitializeAsync completes, so callers
 * must await that before reading it. A statistic request builds a notifiable time range and a
 * configuration from the injected factories, then asks a repository that is created from the
 * provider on first use.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public class OutingDataContext : IOutingDataContext
    {
        /// <summary>
        /// Used when the provider reports a zero duration, so the context still has a ten-minute
        /// span.
        /// </summary>
        private static readonly TimeSpan s_defaultDuration = TimeSpan.FromMinutes(10);
        private readonly StatisticConfigurationFactory m_statisticConfigurationFactory;
        private readonly Func<ITimeRange, INotifiableValue<ITimeRange>> m_notifiableTimeRangeFactory;
        /// <summary>
        /// Lazy, so the repository factory runs only when a statistic is first requested, not
        /// during construction.
        /// </summary>
        private readonly Lazy<IStatisticRequesterRepository> m_statisticRequesterRepository;

        [Obsolete("Instantiate via Autofac")]
        public OutingDataContext(IOutingDataProvider outingDataProvider, StatisticRequesterRepositoryFactory statisticRequesterRepositoryFactory,
            StatisticConfigurationFactory statisticConfigurationFactory, Func<ITimeRange, INotifiableValue<ITimeRange>> notifiableTimeRangeFactory)
        {
            // Checked here even though it is only captured by the lazy delegate, so a null factory
            // fails at construction rather than on the first statistic request.
            statisticRequesterRepositoryFactory.ThrowIfNull(nameof(statisticRequesterRepositoryFactory));
            DataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            m_statisticConfigurationFactory = statisticConfigurationFactory.ThrowIfNull(nameof(statisticConfigurationFactory));
            m_notifiableTimeRangeFactory = notifiableTimeRangeFactory.ThrowIfNull(nameof(notifiableTimeRangeFactory));
            m_statisticRequesterRepository = new Lazy<IStatisticRequesterRepository>(() => statisticRequesterRepositoryFactory(DataProvider));

            InitializeProperties();
        }

        public IOuting Outing => DataProvider.Outing;
        /// <summary>
        /// The outing is cast to INameable, so an outing that does not implement it throws
        /// InvalidCastException here.
        /// </summary>
        public string Name => ((INameable)DataProvider.Outing).Name.Value;
        public DateTime CreatedTime { get; private set; }
        public double Distance { get; private set; }
        public TimeSpan Duration { get; private set; }

        public IOutingDataProvider DataProvider { get; }

        public IAsyncEnumerable<IOutingProperty> GetPropertiesAsync(CancellationToken cancellationToken = default)
        {
            return DataProvider.LoadOutingPropertiesAsync(cancellationToken);
        }

        /// <summary>
        /// Passes the region straight to the time-range overload, which relies on ITimeRegion being
        /// usable as an ITimeRange.
        /// </summary>
        public Task<(bool Valid, IStatisticRequester Requester)> TryLoadTimeRegionStatisticAsync(IStatisticDescriptor descriptor, StatisticCalculationTriggerFactory calculationTriggerFactory,
            UnitTag unitTag, ITimeRegion timeRegion, CancellationToken cancellationToken = default)
        {
            return TryLoadTimeRangeStatisticAsync(descriptor, calculationTriggerFactory, unitTag, timeRegion, cancellationToken);
        }

        public async Task<(bool Valid, IStatisticRequester Requester)> TryLoadTimeRangeStatisticAsync(IStatisticDescriptor descriptor, StatisticCalculationTriggerFactory calculationTriggerFactory,
            UnitTag unitTag, ITimeRange timeRange, CancellationToken cancellationToken = default)
        {
            descriptor.ThrowIfNull(nameof(descriptor));
            calculationTriggerFactory.ThrowIfNull(nameof(calculationTriggerFactory));
            timeRange.ThrowIfNull(nameof(timeRange));

            var notifiableTimeRange = m_notifiableTimeRangeFactory(timeRange);
            var configuration = m_statisticConfigurationFactory(descriptor, calculationTriggerFactory, unitTag, notifiableTimeRange, Outing);
            var requester = await m_statisticRequesterRepository.Value.GetAsync(configuration, cancellationToken).ConfigureAwait(false);

            // Valid is false exactly when the repository returned null, so callers can branch on
            // the flag instead of checking the requester.
            return (requester != null, requester);
        }

        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            // Tries the statistic total-distance property first and falls back to the plain one.
            // If neither is found, Distance keeps its current value, which is zero on a fresh
            // context.
            var (found, property) = await DataProvider.TryLoadOutingPropertyAsync<double>("com.qualefen.outingproperty.stat.totaldistance", cancellationToken).ConfigureAwait(false);
            if (!found)
                (found, property) = await DataProvider.TryLoadOutingPropertyAsync<double>("com.qualefen.outingproperty.totaldistance", cancellationToken).ConfigureAwait(false);

            if (found)
                Distance = property.Value;
        }

        private void InitializeProperties()
        {
            CreatedTime = DataProvider.CreatedTime;

            // For example, a provider duration of zero gives 10 minutes, while 25 minutes is kept
            // as is.
            if (DataProvider.Duration == TimeSpan.Zero)
                Duration = s_defaultDuration;
            else
                Duration = DataProvider.Duration;
        }
    }
}
