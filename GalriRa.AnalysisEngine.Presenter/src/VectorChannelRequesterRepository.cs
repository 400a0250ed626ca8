/*
 * Hands out cached vector channel requesters for one outing data span. Value requesters are keyed
 * by the units configuration, and time-series requesters by a configuration that adds a scope and
 * an optional interval. Both paths load the vector channel provider from the span's outing data
 * provider, using the channel tag, the raw channel tags and the aliased channel tags. A requester
 * is built only when a provider comes back. For a time series requested with no interval, the
 * interval is taken from the provider's components.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Caching;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IVectorChannelRequesterRepository" />
    public class VectorChannelRequesterRepository : IVectorChannelRequesterRepository
    {
        private readonly IOutingDataSpan m_outingDataSpan;
        private readonly Requesters.VectorChannelValueRequesterFactory m_vectorChannelValueRequesterFactory;
        private readonly Requesters.VectorChannelTimeSeriesRequesterFactory m_vectorChannelTimeSeriesRequesterFactory;
        private readonly VectorChannelTimeSeriesConfigurationFactory m_vectorChannelTimeSeriesConfigurationFactory;
        private readonly Lazy<IConcurrentWeakReferenceCache<IVectorChannelUnitsConfiguration, IVectorChannelValueRequester>> m_channelDataConsumersCache;
        /// <summary>
        /// Keyed by the time-series configuration, so the same channels with a different scope or
        /// interval get a separate requester.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IVectorChannelTimeSeriesConfiguration, IChannelTimeSeriesRequester<IVectorMeasurement>>> m_channelTimeSeriesConsumersCache;

        /// <summary>
        /// All six dependencies are required; both caches are wrapped in Lazy and created on first
        /// request.
        /// </summary>
        [Obsolete("Instantiate via Autofac instead")]
        public VectorChannelRequesterRepository(IOutingDataSpan outingDataSpan,
                                                Requesters.VectorChannelValueRequesterFactory vectorChannelValueRequesterFactory,
                                                Requesters.VectorChannelTimeSeriesRequesterFactory vectorChannelTimeSeriesRequesterFactory,
                                                VectorChannelTimeSeriesConfigurationFactory vectorChannelTimeSeriesConfigurationFactory,
                                                Lazy<IConcurrentWeakReferenceCache<IVectorChannelUnitsConfiguration, IVectorChannelValueRequester>> channelDataConsumersCache,
                                                Lazy<IConcurrentWeakReferenceCache<IVectorChannelTimeSeriesConfiguration, IChannelTimeSeriesRequester<IVectorMeasurement>>> channelTimeSeriesConsumersCache)
        {
            m_outingDataSpan                        = outingDataSpan                        ?? throw new ArgumentNullException(nameof(outingDataSpan));
            m_vectorChannelValueRequesterFactory    = vectorChannelValueRequesterFactory    ?? throw new ArgumentNullException(nameof(vectorChannelValueRequesterFactory));
            m_vectorChannelTimeSeriesRequesterFactory = vectorChannelTimeSeriesRequesterFactory ?? throw new ArgumentNullException(nameof(vectorChannelTimeSeriesRequesterFactory));
            m_vectorChannelTimeSeriesConfigurationFactory = vectorChannelTimeSeriesConfigurationFactory ?? throw new ArgumentNullException(nameof(vectorChannelTimeSeriesConfigurationFactory));
            m_channelDataConsumersCache             = channelDataConsumersCache             ?? throw new ArgumentNullException(nameof(channelDataConsumersCache));
            m_channelTimeSeriesConsumersCache       = channelTimeSeriesConsumersCache       ?? throw new ArgumentNullException(nameof(channelTimeSeriesConsumersCache));
        }

        /// <summary>
        /// Retrieves a Value Requester and begins loading the underlying provider.  Value requesters will, once loaded, expose the 
        /// requested <see cref="IVectorChannelUnitsConfiguration"/> measurement at the given time.  Behind the scenes, the
        /// <see cref="IVectorChannelDataProvider"/> will remain loaded or unloaded based on the number of consumers taking 
        /// reference.
        /// </summary>
        /// <param name="configuration">The configuration used to determine how to retrieve and present the vector channel.</param>
        /// <returns>The value requester, if there is valid data matching the supplied vector channel tag.</returns>
        public async Task<IVectorChannelValueRequester> GetValueRequesterAsync(IVectorChannelUnitsConfiguration configuration, 
                                                                               CancellationToken cancellationToken = default)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            // The cache key is the units configuration; its equality compares the tag and the
            // channels with their units, so equal configurations share a requester.
            IVectorChannelValueRequester requester = await m_channelDataConsumersCache.Value.GetOrAddAsync(configuration, async () =>
            {
                IVectorChannelValueRequester? requester = null;

                // Loading goes through the span's own outing data provider, so every requester
                // from this repository reads from the same span.
                var provider = await m_outingDataSpan.OutingDataProvider.LoadVectorChannelAsync(configuration.VectorChannelTag,
                        configuration.ChannelTags, configuration.AliasedChannelTags, cancellationToken)
                                                     .ConfigureAwait(false);
                // When no provider loads, the factory returns null rather than throwing.
                if (!(provider is null))
                    requester = m_vectorChannelValueRequesterFactory(provider, m_outingDataSpan, configuration);

                return requester;
            }).ConfigureAwait(false);
            return requester;
        }

        /// <inheritdoc cref="IVectorChannelRequesterRepository.GetTimeSeriesRequesterAsync" />
        public async Task<IChannelTimeSeriesRequester<IVectorMeasurement>> GetTimeSeriesRequesterAsync(IVectorChannelUnitsConfiguration configuration, 
                                                                                                         INotifiableValue<ITimeRange> scope, 
                                                                                                         TimeSpan? interval = default, CancellationToken cancellationToken = default)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));
            if (scope is null)
                throw new ArgumentNullException(nameof(scope));

            // The cache key is built from the interval as passed, so a request with no interval is
            // keyed on null, not on the value resolved below; a request with null and one with the
            // resolved value get separate entries.
            var timeSeriesConfiguration = m_vectorChannelTimeSeriesConfigurationFactory(configuration, scope, interval);
            IChannelTimeSeriesRequester<IVectorMeasurement> requester = await m_channelTimeSeriesConsumersCache.Value.GetOrAddAsync(
                timeSeriesConfiguration, async () =>
                {
                    IChannelTimeSeriesRequester<IVectorMeasurement>? requester = null;

                    var provider = await m_outingDataSpan.OutingDataProvider.LoadVectorChannelAsync(
                            configuration.VectorChannelTag,
                            configuration.ChannelTags, configuration.AliasedChannelTags, cancellationToken)
                       .ConfigureAwait(false);
                    if (!(provider is null))
                    {
                        // With no interval given, the shortest non-zero component interval is
                        // used; components with a zero interval are skipped.
                        if (interval is null)
                        {
                            // The cast to long? makes Min return null instead of throwing on an
                            // empty sequence, and ?? maps that to 0. Example: components at 10 ms,
                            // 0 and 20 ms give Min over 100000 and 200000 ticks, so 100000 ticks,
                            // which is 10 ms; components that are all zero give 0.
                            var shortestInterval = provider.Components.Where(c => c.Interval != TimeSpan.Zero).Min(c => (long?)c.Interval.Ticks) ?? 0;
                            // 0 means no component has a non-zero interval, so none can be
                            // inferred and the caller must pass one; the exception is raised
                            // inside the cache factory.
                            if (shortestInterval == 0)
                                throw new ArgumentNullException(nameof(interval), "Interval must be specified when the channel is aperiodic.");
                            // Assigns the captured parameter, so the requester gets the resolved
                            // interval while the cache key keeps the original.
                            interval = TimeSpan.FromTicks(shortestInterval);
                        }
                        requester =
                            m_vectorChannelTimeSeriesRequesterFactory(scope, provider, interval.Value, configuration);
                    }
                    return requester;
                }).ConfigureAwait(false);
            return requester;
        }
    }
    
}
