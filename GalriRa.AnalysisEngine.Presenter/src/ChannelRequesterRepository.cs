/*
 * Hands out requesters for channel values and channel time series, one per distinct configuration,
 * keeping them in two lazily created concurrent weak-reference caches keyed by that configuration.
 * On a cache miss, a local loader fetches the channel from the outing data provider by Tag and
 * AliasedTag, then builds the requester through the injected factory. Values are built only when
 * the requested unit is valid for the channel's quantity; otherwise a warning is logged. Both
 * time-series overloads turn their interval setting into a delegate and share one private path, so
 * they share one cache.
 */
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Presenter
{
    using Providers.Channels;
    using Providers.Outing;
    using Requesters;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Tags.Schema;

    public class ChannelRequesterRepository : IChannelRequesterRepository
    {
        private readonly IOutingDataSpan m_outingDataSpan;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        private readonly ILogger m_logger;
        private readonly ChannelValueRequesterFactory m_channelValueRequesterFactory;
        private readonly ChannelTimeSeriesRequesterFactory m_channelTimeSeriesRequesterFactory;
        /// <summary>
        /// Lazy defers creating each cache until the first request reaches it through Value. Which
        /// configurations share an entry depends entirely on the key type's Equals and GetHashCode.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IChannelDataUnitConfiguration, IChannelValueRequester>> m_channelValueConsumersCache;
        private readonly Lazy<IConcurrentWeakReferenceCache<IChannelTimeSeriesConfiguration, IChannelTimeSeriesRequester<IMeasurement>>> m_channelTimeSeriesConsumers;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public ChannelRequesterRepository(
            IOutingDataSpan outingDataSpan,
            IUnitsDatabaseService unitsDatabaseService,
            ILogger logger,
            ChannelValueRequesterFactory channelValueRequesterFactory,
            ChannelTimeSeriesRequesterFactory channelTimeSeriesRequesterFactory,
            Lazy<IConcurrentWeakReferenceCache<IChannelDataUnitConfiguration, IChannelValueRequester>> channelValueConsumersCache,
            Lazy<IConcurrentWeakReferenceCache<IChannelTimeSeriesConfiguration, IChannelTimeSeriesRequester<IMeasurement>>> channelTimeSeriesConsumersCache)
        {
            // Every dependency is checked in parameter order, so the first null one raises
            // ArgumentNullException and no partly built instance is returned.
            m_outingDataSpan = outingDataSpan ?? throw new ArgumentNullException(nameof(outingDataSpan));
            m_unitsDatabaseService = unitsDatabaseService ?? throw new ArgumentNullException(nameof(unitsDatabaseService));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_channelValueRequesterFactory = channelValueRequesterFactory ?? throw new ArgumentNullException(nameof(channelValueRequesterFactory));
            m_channelTimeSeriesRequesterFactory = channelTimeSeriesRequesterFactory ?? throw new ArgumentNullException(nameof(channelTimeSeriesRequesterFactory));
            m_channelValueConsumersCache = channelValueConsumersCache ?? throw new ArgumentNullException(nameof(channelValueConsumersCache));
            m_channelTimeSeriesConsumers = channelTimeSeriesConsumersCache ?? throw new ArgumentNullException(nameof(channelTimeSeriesConsumersCache));
        }

        /// <inheritdoc />
        public async Task<IChannelValueRequester> GetValueRequesterAsync(
            IChannelDataUnitConfiguration channelDataUnitConfiguration,
            CancellationToken cancellationToken = default)
        {
            if (channelDataUnitConfiguration is null)
                throw new ArgumentNullException(nameof(channelDataUnitConfiguration));

            // The configuration is the cache key and the local function below is the loader. For
            // ChannelDataUnitConfiguration, equal Tag, AliasedTag and UnitTag resolve to the same
            // cached requester.
            return await m_channelValueConsumersCache.Value.GetOrAddAsync(
                channelDataUnitConfiguration, LoadValueRequesterAsync, false).ConfigureAwait(false);

            // Captures the configuration and cancellationToken of the call that supplied it, so
            // the channel load observes that caller's token.
            async Task<IChannelValueRequester> LoadValueRequesterAsync()
            {
                IChannelValueRequester requester = null;
                UnitTag unitTag = channelDataUnitConfiguration.UnitTag;
                // A null channel skips all requester construction, and the method yields null.
                if (await m_outingDataSpan.OutingDataProvider.LoadChannelAsync(
                    channelDataUnitConfiguration.Tag, channelDataUnitConfiguration.AliasedTag, cancellationToken).
                    ConfigureAwait(false) is { } tagChannel)
                {
                    // The quantity comes from the unit the channel itself carries, and the
                    // requested unit is checked against it. Example: if the channel loads but
                    // IsValidUnit returns false, only the warning is logged, and null comes back.
                    var quantityTag = new QuantityTag(tagChannel.UnitTag);
                    if (m_unitsDatabaseService.IsValidUnit(quantityTag, unitTag))
                    {
                        requester = m_channelValueRequesterFactory(tagChannel, m_outingDataSpan, unitTag);
                    }
                    else
                    {
                        m_logger.Log(
                            LogSeverity.Warning,
                            $"The unit '{unitTag}' is invalid for channel '{channelDataUnitConfiguration.AliasedTag}' with quantity '{quantityTag}'.",
                            nameof(GetValueRequesterAsync));
                    }
                }

                // Null in two cases: the channel was not found, or the unit was rejected.
                return requester;
            }
        }

        /// <inheritdoc />
        public Task<IChannelTimeSeriesRequester<IMeasurement>> GetTimeSeriesRequesterAsync(
            IChannelTimeSeriesIntervalConfiguration channelTimeSeriesIntervalConfiguration,
            CancellationToken cancellationToken = default)
        {
            if (channelTimeSeriesIntervalConfiguration is null)
                throw new ArgumentNullException(nameof(channelTimeSeriesIntervalConfiguration));

            // Wraps the fixed interval in a delegate that ignores its argument. Example: with
            // Interval = 100 ms, the delegate returns 100 ms for any scope duration, so both
            // overloads can use the same calculator-based path.
            return GetTimeSeriesRequesterAsync(
                channelTimeSeriesIntervalConfiguration,
                _ => channelTimeSeriesIntervalConfiguration.Interval,
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<IChannelTimeSeriesRequester<IMeasurement>> GetTimeSeriesRequesterAsync(
            IChannelTimeSeriesCalculatedIntervalConfiguration channelTimeSeriesCalculatedIntervalConfiguration,
            CancellationToken cancellationToken = default)
        {
            if (channelTimeSeriesCalculatedIntervalConfiguration is null)
                throw new ArgumentNullException(nameof(channelTimeSeriesCalculatedIntervalConfiguration));

            // The caller's calculator is passed through unchanged. Its delegate equality takes
            // part in the calculated configuration's Equals and hash, so it affects which cache
            // entry is used.
            return GetTimeSeriesRequesterAsync(
                channelTimeSeriesCalculatedIntervalConfiguration,
                channelTimeSeriesCalculatedIntervalConfiguration.IntervalCalculator,
                cancellationToken);
        }

        /// <inheritdoc cref="GetTimeSeriesRequesterAsync(IChannelTimeSeriesIntervalConfiguration, CancellationToken)"/>
        private async Task<IChannelTimeSeriesRequester<IMeasurement>> GetTimeSeriesRequesterAsync(
            IChannelTimeSeriesConfiguration channelTimeSeriesConfiguration,
            Func<TimeSpan, TimeSpan> intervalCalculator,
            CancellationToken cancellationToken = default)
        {
            // The key is compared by the time-series configuration's Equals: Tag, Scope and
            // UnitTag in the base, plus Interval or IntervalCalculator in the subclasses.
            return await m_channelTimeSeriesConsumers.Value.GetOrAddAsync(
                channelTimeSeriesConfiguration, LoadTimeSeriesRequesterAsync, false).ConfigureAwait(false);

            async Task<IChannelTimeSeriesRequester<IMeasurement>> LoadTimeSeriesRequesterAsync()
            {
                IChannelTimeSeriesRequester<IMeasurement> requester = null;
                if (await m_outingDataSpan.OutingDataProvider.LoadChannelAsync(
                    channelTimeSeriesConfiguration.Tag, channelTimeSeriesConfiguration.AliasedTag, cancellationToken).
                    ConfigureAwait(false) is { } tagChannel)
                {
                    // Unlike the value path, no unit check happens here. The factory receives the
                    // outing data span's Range, the loaded channel, the interval calculator and
                    // the configured unit as given.
                    requester = m_channelTimeSeriesRequesterFactory(
                        m_outingDataSpan.Range, tagChannel, intervalCalculator, channelTimeSeriesConfiguration.UnitTag);
                }

                return requester;
            }
        }
    }
}
