/*
 * Resolves channel tags to aliases and hands out data contexts and requesters for one outing data
 * span, covering scalar channels, vector channels, time series and statistics over either the
 * span's full range or its sub-range. The requester repositories and the playback controller are
 * built lazily on first use, each bound to the span (or its data provider), and every later
 * request in this context reuses that same instance. Channel and vector channel contexts go
 * through shared weak-reference caches keyed by their configuration, so callers asking with an
 * equal configuration can receive the same context. Time series and statistic loads report success
 * as a tuple whose flag is simply whether the repository returned a non-null requester.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Presenter.Playback;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    /// <summary>
    /// Loads channels and statistics by their tags, sharing context between interested parties.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{OutingDataSpan} ({(OutingDataContext.Name),nq})")]
    public class OutingDataSpanContext : IOutingDataSpanContext
    {
        /// <summary>
        /// Passed into every statistic configuration built by the private TryLoadStatisticAsync, so
        /// all statistics from this context share it.
        /// </summary>
        private static readonly StatisticCalculationTriggerFactory s_delaylessCalculationTriggerFactory;

        /// <summary>
        /// Builds time series configurations from a fixed interval; used by the private overload
        /// behind the Range and SubRange public loaders.
        /// </summary>
        private readonly ChannelTimeSeriesIntervalConfigurationFactory m_channelTimeSeriesIntervalConfigurationFactory;
        /// <summary>
        /// Builds time series configurations from an interval calculator function instead of a
        /// fixed interval; used only by the overload taking intervalCalculator.
        /// </summary>
        private readonly ChannelTimeSeriesCalculatedIntervalConfigurationFactory m_channelTimeSeriesCalculatedIntervalConfigurationFactory;
        private readonly StatisticConfigurationFactory m_statisticConfigurationFactory;

        /// <summary>
        /// Creates vector channel contexts only when the vector cache has no entry for a
        /// configuration.
        /// </summary>
        private readonly VectorChannelDataContextFactory m_vectorChannelDataContextFactory;
        /// <summary>
        /// Combines the caller's tag, the resolved tag or alias, and the unit into the key used for
        /// the channel context cache.
        /// </summary>
        private readonly ChannelDataUnitConfigurationFactory m_channelDataUnitConfigurationFactory;
        /// <summary>
        /// Creates scalar channel contexts only inside the cache factory, so it runs only on a
        /// cache miss.
        /// </summary>
        private readonly ChannelDataContextFactory m_channelDataContextFactory;

        private readonly ILogger m_logger;

        /// <summary>
        /// Taken from the outing data context at construction and used for alias resolution and the
        /// channel data check.
        /// </summary>
        private readonly IOuting m_outing;

        /// <summary>
        /// Consulted before outing channels when checking for data and when looking up a channel's
        /// interval.
        /// </summary>
        private readonly Lazy<IMathChannelStore> m_mathChannelStore;
        private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;

        /// <summary>
        /// These are lazily created from the factories passed to the constructor, each bound to
        /// this span or its data provider.
        /// </summary>
        private readonly Lazy<IStatisticRequesterRepository> m_statisticRequesterRepository;
        private readonly Lazy<IChannelRequesterRepository> m_channelRequesterRepository;
        private readonly Lazy<IVectorChannelRequesterRepository> m_vectorChannelValueRequesterRepository;
        /// <summary>
        /// Built on first access to PlaybackController.
        /// </summary>
        private readonly Lazy<IPlaybackController> m_playbackController;

        /// <summary>
        /// Shared weak-reference caches that let equal configurations return one context instance
        /// while it stays referenced.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IChannelDataUnitConfiguration, IChannelDataContext>> m_channelContextCache;
        private readonly Lazy<IConcurrentWeakReferenceCache<IVectorChannelUnitsConfiguration, IVectorChannelDataContext>>
            m_vectorChannelContextCache;

        private readonly Func<ISemaphoreSlim> m_semaphoreFactory;

        /// <summary>
        /// Fallback sampling interval for scalar time series when no interval is given and none can
        /// be found for the channel.
        /// </summary>
        private static readonly TimeSpan s_defaultInterval = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Every value of the PlaybackRate enum, given to the playback controller as its supported
        /// rates.
        /// </summary>
        private static readonly IEnumerable<PlaybackRate> s_supportedRates = Enum.GetValues<PlaybackRate>();

        /// <summary>
        /// Initialises all of the fields.
        /// </summary>
        [Obsolete("Instantiate via Autofac instead.")]
        public OutingDataSpanContext(
            IOutingDataSpan outingDataSpan,
            IOutingDataContext outingDataContext,

            StatisticConfigurationFactory statisticConfigurationFactory,
            StatisticRequesterRepositoryFactory statisticRequesterRepositoryFactory,
            ChannelRequesterRepositoryFactory channelRequesterRepositoryFactory,
            VectorChannelRequesterRepositoryFactory vectorChannelRequesterRepositoryFactory,

            VectorChannelDataContextFactory vectorChannelDataContextFactory,
            ChannelDataUnitConfigurationFactory channelDataUnitConfigurationFactory,
            ChannelDataContextFactory channelDataContextFactory,

            PlaybackControllerFactory playbackControllerFactory,

            ChannelTimeSeriesIntervalConfigurationFactory channelTimeSeriesIntervalConfigurationFactory,
            ChannelTimeSeriesCalculatedIntervalConfigurationFactory channelTimeSeriesCalculatedIntervalConfigurationFactory,

            Func<ISemaphoreSlim> semaphoreFactory,

            Lazy<IMathChannelStore> mathChannelStore,
            Lazy<IChannelTagAliaser> channelTagAliaser,

            Lazy<IConcurrentWeakReferenceCache<IChannelDataUnitConfiguration, IChannelDataContext>> channelContextCache,
            Lazy<IConcurrentWeakReferenceCache<IVectorChannelUnitsConfiguration, IVectorChannelDataContext>> vectorChannelContextCache,

            ILogger logger
            )
        {
            // These factories are only invoked later inside Lazy callbacks, so checking them here
            // makes a missing dependency fail at construction instead of on first use.
            statisticRequesterRepositoryFactory.ThrowIfNull(nameof(statisticRequesterRepositoryFactory));
            channelRequesterRepositoryFactory.ThrowIfNull(nameof(channelRequesterRepositoryFactory));
            vectorChannelRequesterRepositoryFactory.ThrowIfNull(nameof(vectorChannelRequesterRepositoryFactory));
            playbackControllerFactory.ThrowIfNull(nameof(playbackControllerFactory));

            // Each remaining dependency is null-checked as it is stored.
            OutingDataSpan = outingDataSpan.ThrowIfNull(nameof(outingDataSpan));
            OutingDataContext = outingDataContext.ThrowIfNull(nameof(outingDataContext));
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));

            m_statisticConfigurationFactory = statisticConfigurationFactory.ThrowIfNull(nameof(statisticConfigurationFactory));

            m_vectorChannelDataContextFactory = vectorChannelDataContextFactory.ThrowIfNull(nameof(vectorChannelDataContextFactory));
            m_channelDataUnitConfigurationFactory = channelDataUnitConfigurationFactory.ThrowIfNull(nameof(channelDataUnitConfigurationFactory));
            m_channelDataContextFactory = channelDataContextFactory.ThrowIfNull(nameof(channelDataContextFactory));

            m_mathChannelStore = mathChannelStore.ThrowIfNull(nameof(mathChannelStore));

            m_logger = logger.ThrowIfNull(nameof(logger));

            m_channelTimeSeriesIntervalConfigurationFactory = channelTimeSeriesIntervalConfigurationFactory.ThrowIfNull(nameof(channelTimeSeriesIntervalConfigurationFactory));
            m_channelTimeSeriesCalculatedIntervalConfigurationFactory
                = channelTimeSeriesCalculatedIntervalConfigurationFactory.ThrowIfNull(nameof(channelTimeSeriesCalculatedIntervalConfigurationFactory));

            m_semaphoreFactory = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory));

            m_channelContextCache = channelContextCache.ThrowIfNull(nameof(channelContextCache));
            m_vectorChannelContextCache = vectorChannelContextCache.ThrowIfNull(nameof(vectorChannelContextCache));

            // The statistic repository is bound to the span's data provider, while the channel and
            // vector repositories are bound to the span itself.
            m_statisticRequesterRepository = new Lazy<IStatisticRequesterRepository>(() => statisticRequesterRepositoryFactory(outingDataSpan.OutingDataProvider));
            m_channelRequesterRepository = new Lazy<IChannelRequesterRepository>(() => channelRequesterRepositoryFactory(outingDataSpan));
            m_vectorChannelValueRequesterRepository = new Lazy<IVectorChannelRequesterRepository>(() => vectorChannelRequesterRepositoryFactory(outingDataSpan));
            // outingDataContext.Duration is read when the lambda runs, so the controller gets the
            // duration as it is at the first access to PlaybackController, not at construction.
            m_playbackController = new Lazy<IPlaybackController>(() => playbackControllerFactory(OutingDataSpan, outingDataContext.Duration, s_supportedRates, null));

            // Captured once; Outing reads the same property live from OutingDataContext on each
            // access.
            m_outing = outingDataContext.Outing;
        }

        /// <inheritdoc />
        public IOutingDataSpan OutingDataSpan { get; }

        /// <inheritdoc />
        public IOutingDataContext OutingDataContext { get; }

        /// <inheritdoc />
        public IOutingDataProvider OutingDataProvider => OutingDataSpan.OutingDataProvider; // this is a convenience

        /// <inheritdoc />
        public IPlaybackController PlaybackController => m_playbackController.Value;

        /// <inheritdoc />
        public IOuting Outing => OutingDataContext.Outing;

        /// <inheritdoc />
        public async Task<IChannelDataContext> TryLoadChannelAsync(string tag, UnitTag unitTag, CancellationToken cancellationToken = default)
        {
            // Whitespace-only tags are rejected before any alias lookup or cache access.
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            var tagOrAlias = GetTagOrAlias(tag);

            // Determine if channel data defined before making the request
            var hasChannelData = m_outing.ContainsChannelData(tagOrAlias) || m_mathChannelStore.Value.IsDefined(tagOrAlias);

            // The configuration carries both the requested tag and the resolved one, and is the
            // cache key; hasChannelData above is true when either the outing or the math channel
            // store knows the resolved tag.
            var configuration = m_channelDataUnitConfigurationFactory(tag, tagOrAlias, unitTag);

            // The factory below runs only on a cache miss; on a hit the cached context is returned
            // and the hasChannelData computed for this call is not used.
            var channelContext = await m_channelContextCache.Value.GetOrAddAsync(configuration, async () =>
            {
                // Stays null if the repository throws FileNotFoundException, in which case the
                // context is still created and cached with a null requester.
                IChannelValueRequester requester = null;

                // Raises a catchable exception if the requester was not constructed.
                try
                {
                    requester = await m_channelRequesterRepository.Value.GetValueRequesterAsync(configuration, cancellationToken).ConfigureAwait(false);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // Marks the context as having no data so a missing file yields an empty
                    // context rather than a failed load; other exception types are not caught
                    // here.
                    hasChannelData = false;

                    m_logger.LogException(ex);
                }

                // The context is labelled with the caller's tag, not the alias.
                return m_channelDataContextFactory(tag, requester, hasChannelData);
            }).ConfigureAwait(false);

            return channelContext;
        }

        /// <inheritdoc />
        public async Task<IVectorChannelDataContext> TryLoadVectorChannelAsync(IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, CancellationToken cancellationToken = default)
        {
            // Explicit check because this configuration is used directly as the cache key.
            if (vectorChannelUnitsConfiguration == null)
            {
                throw new ArgumentNullException(nameof(vectorChannelUnitsConfiguration));
            }

            // Same caching pattern as TryLoadChannelAsync, keyed by the vector configuration
            // itself, but without a has-data flag or FileNotFoundException handling.
            IVectorChannelDataContext vectorChannelContext = await m_vectorChannelContextCache.Value
                                                                                               .GetOrAddAsync(vectorChannelUnitsConfiguration, async () =>
                                                                                               {
                                                                                                   IVectorChannelValueRequester requester
                                                                                                       = await m_vectorChannelValueRequesterRepository.Value
                                                                                                               .GetValueRequesterAsync(
                                                                                                                   vectorChannelUnitsConfiguration,
                                                                                                                   cancellationToken)
                                                                                                               .ConfigureAwait(false);

                                                                                                   // The context takes its tag from the configuration.
                                                                                                   return m_vectorChannelDataContextFactory(
                                                                                                       vectorChannelUnitsConfiguration.VectorChannelTag,
                                                                                                       requester);
                                                                                               })
                                                                                               .ConfigureAwait(false);

            return vectorChannelContext;
        }

        /// <inheritdoc />
        public async Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadChannelTimeSeriesAsync(string tag,
            Func<TimeSpan, TimeSpan> intervalCalculator,
            UnitTag unitTag,
            CancellationToken cancellationToken = default)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            var tagOrAlias = GetTagOrAlias(tag);

            // Uses the full Range, with the interval produced by intervalCalculator rather than a
            // fixed value.
            var configuration = m_channelTimeSeriesCalculatedIntervalConfigurationFactory(tag, tagOrAlias, OutingDataSpan.Range, intervalCalculator, unitTag);

            // The repository may return null; that becomes IsLoaded false rather than an
            // exception.
            var requester = await m_channelRequesterRepository.Value.GetTimeSeriesRequesterAsync(configuration, cancellationToken).ConfigureAwait(false);

            // IsLoaded is derived solely from whether a requester came back.
            return (requester != null, requester);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadChannelTimeSeriesAsync(string tag,
            UnitTag unitTag,
            TimeSpan? interval = null, CancellationToken cancellationToken = default)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // Interval precedence is the caller's value, then the channel's own interval, then 100
            // ms; for example a tag known to neither the math store nor the outing's channels gets
            // 100 ms.
            if (!interval.HasValue)
                interval = GetChannelInterval(tag) ?? s_defaultInterval;

            // The full Range scope is what distinguishes this loader from
            // TryLoadSubRangeChannelTimeSeriesAsync.
            return TryLoadChannelTimeSeriesAsync(tag, interval.Value, OutingDataSpan.Range, unitTag, cancellationToken);
        }

        /// <summary>
        /// Shared by the Range and SubRange loaders; the scope argument decides which time range
        /// the time series covers.
        /// </summary>
        private async Task<(bool isValid, IChannelTimeSeriesRequester<IMeasurement> requester)> TryLoadChannelTimeSeriesAsync(string tag, TimeSpan interval,
            INotifiableValue<ITimeRange> scope, UnitTag unitTag, CancellationToken cancellationToken = default)
        {
            var tagOrAlias = GetTagOrAlias(tag);

            // Like the channel context configuration, this carries both the requested tag and the
            // resolved tag or alias.
            var configuration = m_channelTimeSeriesIntervalConfigurationFactory(tag, tagOrAlias, scope, interval, unitTag);

            var requester = await m_channelRequesterRepository.Value.GetTimeSeriesRequesterAsync(configuration, cancellationToken).ConfigureAwait(false);

            return (requester != null, requester);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IChannelTimeSeriesRequester<IMeasurement>? Requester)> TryLoadSubRangeChannelTimeSeriesAsync(string tag,
            UnitTag unitTag,
            TimeSpan? interval = null, CancellationToken cancellationToken = default)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // Same interval fallback as the full-range loader.
            if (!interval.HasValue)
                interval = GetChannelInterval(tag) ?? s_defaultInterval;

            // Identical to the full-range loader except for passing SubRange as the scope.
            return TryLoadChannelTimeSeriesAsync(tag, interval.Value, OutingDataSpan.SubRange, unitTag, cancellationToken);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IStatisticRequester? Requester)> TryLoadStatisticAsync(IStatisticDescriptor descriptor,
            UnitTag unitTag,
            CancellationToken cancellationToken = default)
        {
            // The two public statistic loaders differ only in passing Range or SubRange.
            return TryLoadStatisticAsync(descriptor, unitTag, OutingDataSpan.Range, cancellationToken);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IStatisticRequester? Requester)> TryLoadSubRangeStatisticAsync(IStatisticDescriptor descriptor,
            UnitTag unitTag,
            CancellationToken cancellationToken = default)
        {
            return TryLoadStatisticAsync(descriptor, unitTag, OutingDataSpan.SubRange, cancellationToken);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IChannelTimeSeriesRequester<IVectorMeasurement>? Requester)> TryLoadVectorChannelTimeSeriesAsync(
            IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, TimeSpan? interval = null,
            CancellationToken cancellationToken = default)
        {
            // The interval is forwarded as given, possibly null; no 100 ms default is applied for
            // vector channels here.
            vectorChannelUnitsConfiguration.ThrowIfNull(nameof(vectorChannelUnitsConfiguration));

            // Range scope here, SubRange in TryLoadSubRangeVectorChannelTimeSeriesAsync.
            return TryLoadVectorChannelTimeSeriesAsync(vectorChannelUnitsConfiguration, OutingDataSpan.Range, interval, cancellationToken);
        }

        /// <inheritdoc />
        public Task<(bool IsLoaded, IChannelTimeSeriesRequester<IVectorMeasurement>? Requester)> TryLoadSubRangeVectorChannelTimeSeriesAsync(
            IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, TimeSpan? interval = null,
            CancellationToken cancellationToken = default)
        {
            vectorChannelUnitsConfiguration.ThrowIfNull(nameof(vectorChannelUnitsConfiguration));

            return TryLoadVectorChannelTimeSeriesAsync(vectorChannelUnitsConfiguration, OutingDataSpan.SubRange, interval, cancellationToken);
        }

        /// <inheritdoc />
        public bool ContainsOuting(IOuting outing)
        {
            outing.ThrowIfNull(nameof(outing));

            // Delegates entirely to the span.
            return OutingDataSpan.ContainsOuting(outing);
        }

        /// <inheritdoc />
        public TimeSpan? GetChannelInterval(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            var tagOrAlias = GetTagOrAlias(tag);

            IChannel channel = null;

            // A math channel definition takes priority over a provider channel with the same
            // resolved tag.
            if (m_mathChannelStore.Value.IsDefined(tagOrAlias))
            {
                channel = m_mathChannelStore.Value.GetChannel(tagOrAlias, Outing);
            }
            else
            {
                // Only a channel that contains data is accepted; otherwise channel stays null.
                var (isValid, providerChannel) = Outing.Channels.TryGetChannelContainingData(tagOrAlias);

                if (isValid)
                    channel = providerChannel;
            }

            // Null when neither source yields a channel, which makes callers fall back to the
            // default interval.
            return channel?.Interval;
        }

        /// <summary>
        /// Common path for Range and SubRange statistics; the descriptor is null-checked here
        /// rather than in the public wrappers.
        /// </summary>
        private async Task<(bool isValid, IStatisticRequester)>
            TryLoadStatisticAsync(IStatisticDescriptor descriptor, UnitTag unitTag, INotifiableValue<ITimeRange> scope, CancellationToken cancellationToken = default)
        {
            descriptor.ThrowIfNull(nameof(descriptor));

            // The configuration ties the descriptor to the unit, the chosen scope and the
            // context's outing.
            var configuration = m_statisticConfigurationFactory(descriptor, s_delaylessCalculationTriggerFactory, unitTag, scope, OutingDataContext.Outing);

            var requester = await m_statisticRequesterRepository.Value.GetAsync(configuration, cancellationToken).ConfigureAwait(false);

            // As with time series, a null requester is reported as not loaded.
            return (requester != null, requester);
        }

        /// <summary>
        /// Common path for Range and SubRange vector time series; unlike scalar time series there
        /// is no tag aliasing on this path.
        /// </summary>
        private async Task<(bool isValid, IChannelTimeSeriesRequester<IVectorMeasurement> requester)> TryLoadVectorChannelTimeSeriesAsync(
            IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration, INotifiableValue<ITimeRange> scope, TimeSpan? interval = null, CancellationToken cancellationToken = default)
        {
            var requester = await m_vectorChannelValueRequesterRepository.Value
                                                                         .GetTimeSeriesRequesterAsync(vectorChannelUnitsConfiguration, scope, interval, cancellationToken)
                                                                         .ConfigureAwait(false);

            // IsLoaded is false exactly when the repository returned null.
            return (requester != null, requester);
        }

        /// <summary>
        /// Returns the tag alias if defined; otherwise the original tag.
        /// </summary>
        private string GetTagOrAlias(string desiredTag) => m_channelTagAliaser.Value.GetTagOrAlias(desiredTag, m_outing, true);
    }
}
