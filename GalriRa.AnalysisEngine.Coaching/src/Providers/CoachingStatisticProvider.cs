using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Geo.Extensions;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
namespace GalriRa.AnalysisEngine.Coaching.Providers
{ /// <inheritdoc cref="ICoachingStatisticProvider" />
   /// <summary>
   /// Pairs the lowest and highest value of a channel over a time span with the GPS position where
   /// each occurred.
   /// </summary>
   public class CoachingStatisticProvider : ICoachingStatisticProvider
   {
      /// <summary>
      /// The outing-data provider.
      /// </summary>
      readonly IOutingDataProvider m_outingDataProvider;

      /// <summary>
      /// The channel/tag aliaser.
      /// </summary>
      readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;

      /// <summary>
      /// The min-statistic descriptor factory.
      /// </summary>
      readonly MinStatisticDescriptorFactory m_minStatisticDescriptorFactory;

      /// <summary>
      /// The max-statistic descriptor factory.
      /// </summary>
      readonly MaxStatisticDescriptorFactory m_maxStatisticDescriptorFactory;

      /// <summary>
      /// The GPS-channel data provider as a thread-safe lazy.
      /// </summary>
      readonly AsyncLazy<IGpsVectorChannelDataProvider>
         m_gpsVectorChannelDataProvider;

      /// <summary>
      /// Initializes a new instance of the <see cref="CoachingStatisticProvider" />
      /// class.
      /// </summary>
      /// <param name="outingDataProvider">
      /// The outing-data provider.
      /// </param>
      /// <param name="channelTagAliaser">
      /// The channel/tag aliaser.
      /// </param>
      /// <param name="minStatisticDescriptorFactory">
      /// The min-statistic descriptor factory.
      /// </param>
      /// <param name="maxStatisticDescriptorFactory">
      /// The max-statistic descriptor factory.
      /// </param>
      /// <param name="gpsVectorChannelDataProviderFactory">
      /// The channel-data provider factory for <see cref="ChannelTag.GpsVectorData" />.
      /// </param>
      /// <exception cref="ArgumentNullException">
      /// One or more arguments is <see langword="null" />.
      /// </exception>
      public CoachingStatisticProvider(IOutingDataProvider outingDataProvider
      , Lazy<IChannelTagAliaser> channelTagAliaser
      , MinStatisticDescriptorFactory minStatisticDescriptorFactory
      , MaxStatisticDescriptorFactory maxStatisticDescriptorFactory
      , GpsVectorChannelDataProviderFactory gpsVectorChannelDataProviderFactory)
      {
         // Checked eagerly because the factory is only invoked inside the lazy, where a null would
         // surface late, on first use.
         _ = gpsVectorChannelDataProviderFactory.ThrowIfNull(nameof(
             gpsVectorChannelDataProviderFactory));

         m_outingDataProvider = outingDataProvider.ThrowIfNull(nameof(
            outingDataProvider));
         m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(
            channelTagAliaser));
         m_minStatisticDescriptorFactory = minStatisticDescriptorFactory.ThrowIfNull(nameof(
            minStatisticDescriptorFactory));
         m_maxStatisticDescriptorFactory = maxStatisticDescriptorFactory.ThrowIfNull(nameof(
            maxStatisticDescriptorFactory));
         m_gpsVectorChannelDataProvider = new AsyncLazy<IGpsVectorChannelDataProvider>(
            async () =>
            {
               IGpsVectorChannelDataProvider provider = gpsVectorChannelDataProviderFactory(
                  outingDataProvider);
               // The provider must be initialized before it is handed out, so every caller
               // awaiting the lazy receives a ready provider.
               await provider.InitializeAsync().ConfigureAwait(false);

               return provider;
            }
            , LazyThreadSafetyMode.ExecutionAndPublication);
      }

      /// <inheritdoc />
      public async Task<MinMaxCoachingStatistics> GetStatisticsAsync(string channelTag
      , ITimeRange timeRange, CancellationToken cancellationToken = default)
      {
         _ = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
         _ = timeRange.ThrowIfNull(nameof(timeRange));

         // Resolves the requested tag against the current outing, so a channel recorded under
         // another name still finds its statistic.
         string aliasedTag = m_channelTagAliaser.Value
            .GetTagOrAlias(channelTag, m_outingDataProvider.Outing);

         IGpsVectorChannelDataProvider gpsVectorChannelDataProvider = await m_gpsVectorChannelDataProvider
            .ConfigureAwait(false);

         // Minimum and maximum are fetched one after the other, sharing the already initialized
         // GPS provider.
         CoachingStatistic? minimumCoachingStatistic = await GetAsync(aliasedTag
               , (tag) => m_minStatisticDescriptorFactory(tag)
               , gpsVectorChannelDataProvider, timeRange, cancellationToken)
            .ConfigureAwait(false);

         CoachingStatistic? maximumCoachingStatistic = await GetAsync(aliasedTag
               , (tag) => m_maxStatisticDescriptorFactory(tag)
               , gpsVectorChannelDataProvider, timeRange, cancellationToken)
            .ConfigureAwait(false);

         // Either side may be null when no statistic, timestamp or position exists; the other side
         // is still returned.
         return new MinMaxCoachingStatistics(minimumCoachingStatistic, maximumCoachingStatistic);
      }

      /// <inheritdoc />
      public async IAsyncEnumerable<IGpsPoint> GetTrajectoryAsync(ITimeRange timeRange
      , [EnumeratorCancellation] CancellationToken cancellationToken = default)
      {
         _ = timeRange.ThrowIfNull(nameof(timeRange));

         IGpsVectorChannelDataProvider gpsVectorChannelDataProvider = await m_gpsVectorChannelDataProvider
            .ConfigureAwait(false);

         // The timestamp of each point is discarded; only the positions are streamed, in the order
         // the provider yields them.
         await foreach ((TimeSpan _, IGpsPoint point) in gpsVectorChannelDataProvider
            .GetGpsPointsInRangeAsync(timeRange, cancellationToken)
            .WithCancellation(cancellationToken))
         {
            yield return point;
         }
      }

      /// <inheritdoc />
      public IEnumerable<IGpsPoint> GetTrackTrajectory()
         => m_outingDataProvider.Track.Value
             ?.Segments
             .SelectMany(s => s.Points.Select(p => p.GpsPoint))
             .ToArray()
         ?? Array.Empty<IGpsPoint>();

      /// <summary>
      /// Gets the coaching-statistic for the given <paramref name="aliasedTag" /> and
      /// <paramref name="timeRange" />.
      /// </summary>
      /// <param name="aliasedTag">
      /// The aliased channel/tag or statistic name.
      /// </param>
      /// <param name="statisticDescriptorFactory">
      /// The factory to produce the statistic descriptor if needed.
      /// </param>
      /// <param name="gpsVectorChannelDataProvider">
      /// The pre-loaded channel data provider for <see cref="ChannelTag.GpsVectorData" />.
      /// </param>
      /// <param name="timeRange">
      /// The time-range over which the statistic is taken.
      /// </param>
      /// <param name="cancellationToken">
      /// An optional <see cref="CancellationToken" />.
      /// </param>
      /// <returns>
      /// The task to await <i>coaching</i> statistic; otherwise
      /// <see langword="null" />.
      /// </returns>
      async Task<CoachingStatistic?> GetAsync(string aliasedTag
      , Func<string, IStatisticDescriptor> statisticDescriptorFactory
      , IGpsVectorChannelDataProvider gpsVectorChannelDataProvider, ITimeRange timeRange
      , CancellationToken cancellationToken = default)
      {
         // Stays null on every path where the statistic, its timestamp or its position cannot be
         // found.
         CoachingStatistic? result = null;
         IStatisticDescriptor minStatisticDescriptor = statisticDescriptorFactory(
            aliasedTag);
         IStatisticProvider? statisticProvider = await m_outingDataProvider
            .LoadStatisticProviderAsync(minStatisticDescriptor, cancellationToken)
            .ConfigureAwait(false);

         if (statisticProvider is not null)
         {
            // Prefetch is requested for the same range that is then read, before the awaited read.
            statisticProvider.PrefetchStatistic(timeRange);

            ITimestampedMeasurement? timestampedMeasurement = await statisticProvider
               .GetStatisticAsync<ITimestampedMeasurement>(timeRange, cancellationToken:
                  cancellationToken).ConfigureAwait(false);

            // A measurement without a timestamp cannot be placed on the map, so it yields no
            // result.
            if (timestampedMeasurement?.OccurredAt is not null)
            {
               IGpsPoint? gpsPoint = await gpsVectorChannelDataProvider
                  .GetAnyGpsPointAtAsync(timestampedMeasurement.OccurredAt.Value
                  , cancellationToken).ConfigureAwait(false);

               // A statistic whose moment has no GPS point is dropped rather than returned without
               // a position.
               if (gpsPoint is not null)
               {
                  result = new CoachingStatistic(timestampedMeasurement
                     , statisticProvider.UnitTag, gpsPoint);
               }
            }
         }

         return result;
      }
   }
}
