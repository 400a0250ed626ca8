/*
 * Splits a time range of the loaded outing into secondary time regions using corner radius and
 * distance samples. CalculateAsync resolves the two component tags through the aliaser, loads them
 * as one vector channel, and reads it at 100 ms intervals over the range. Each sample is streamed
 * as a Point, keyed by its tick count, into the track segmenter. ToTimeRegions turns the resulting
 * segments into regions, and the name provider names the collection. With no outing, or when the
 * channel cannot be loaded, an empty collection is still built and named.
 */
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using GalriRa.Geo.Tracks.TrackSegmenting;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static GalriRa.Tags.ChannelTags;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    public class CornerRadiusSecondaryTimeRegionCalculator : SecondaryTimeRegionCalculatorBase<TimeRegionFactory>, ICornerRadiusSecondaryTimeRegionCalculator
    {
        public CornerRadiusSecondaryTimeRegionCalculator(
            IOutingDataProvider outingDataProvider,
            ITrackSegmenter trackSegmenter,
            TimeRegionFactory timeRegionFactory,
            TimeRegionCollectionFactory timeRegionCollectionFactory,
            Lazy<IChannelTagAliaser> channelTagAliaser,
            Lazy<ILogger> logger,
            Lazy<ISecondaryTimeRegionNameProvider> timeRegionNameProvider)
            : base(
                outingDataProvider,
                timeRegionFactory,
                timeRegionCollectionFactory,
                logger)
        {
            m_trackSegmenter = trackSegmenter.ThrowIfNull(nameof(trackSegmenter));
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
            m_timeRegionNameProvider = timeRegionNameProvider.ThrowIfNull(nameof(timeRegionNameProvider));
        }

        public override async Task<ITimeRegionCollection> CalculateAsync(
            ITimeRange range,
            ITrackDefinition? trackDefinition = null,
            CancellationToken cancellationToken = default)
        {
            range.ThrowIfNull(nameof(range));

            ICollection<ITimeRegion> timeRegions = Array.Empty<ITimeRegion>();

            if (OutingDataProvider.Outing is { } outing)
            {
                // Each component tag is mapped to whatever the aliaser returns for this outing;
                // the unaliased list is passed to the loader alongside these.
                var vectorChannelComponents = m_vectorChannelComponents.Select(tag => m_channelTagAliaser.Value.GetTagOrAlias(tag, outing, true));

                if (await OutingDataProvider.LoadVectorChannelAsync(s_vectorChannelTag, m_vectorChannelComponents, vectorChannelComponents, cancellationToken).ConfigureAwait(false) is { } vectorChannelSource)
                {
                    var vectorValues = vectorChannelSource.GetValuesInRangeAsync(range, s_interval, cancellationToken);

                    // ExtractMeasurementValues is an async iterator, so no sample is turned into a
                    // point until the segmenter enumerates them.
                    var points = ExtractMeasurementValues(vectorValues, cancellationToken);

                    // All times reach the segmenter as tick counts: the end is passed one tick
                    // past range.End, and the minimum straight and corner durations become
                    // 10,000,000 and 8,000,000 ticks.
                    var segments = await m_trackSegmenter.SegmentAsync(
                        ToIndex(range.Start),
                        ToIndex(range.End + s_oneTick),
                        points,
                        ToIndex(s_minimumStraightDuration),
                        ToIndex(s_minimumCornerDuration),
                        cancellationToken).ConfigureAwait(false);

                    // ToList materialises the lazily yielded regions before the collection is
                    // built from them.
                    timeRegions = ToTimeRegions(range, segments.AsReadOnlyList()).ToList();
                }
                else
                {
                    Logger.Value.Log(LogSeverity.Error, $"Unable to get {CornerRadius} channel to calculate secondary time regions.");
                }
            }

            var collection = TimeRegionCollectionFactory(timeRegions);

            m_timeRegionNameProvider.Value.NameRegions(collection);

            return collection;
        }

        private IEnumerable<ITimeRegion> ToTimeRegions(ITimeRange range, IReadOnlyList<Segment> segments)
        {
            var index = 0;
            var length = segments.Count;
            while (index < length)
            {
                Segment current = segments[index];
                // Each region ends one tick before the next segment starts, and the last ends at
                // range.End. For segments starting at 0 s and 5 s in a range ending at 12 s, the
                // regions run from 0 s to 5 s minus one tick, then from 5 s to 12 s. The variable
                // named duration holds this end time.
                var duration = index + 1 == length ? range.End : FromIndex(segments[index + 1].Start) - s_oneTick;

                // The segment's Type becomes the region type unchanged.
                yield return TimeRegionFactory(FromIndex(current.Start), duration, current.Type, null);

                index++;
            }
        }

        private static async IAsyncEnumerable<Point> ExtractMeasurementValues(
            IAsyncEnumerable<(TimeSpan, IVectorMeasurement)> values,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            await foreach ((var dataTime, var value) in values.WithCancellation(cancellationToken).ConfigureAwait(false))
            {
                // The point's first value is the sample time in ticks, followed by the corner
                // radius and distance components read as doubles.
                yield return new Point(
                    ToIndex(dataTime),
                    value.TryGetUnboxedValue<double>(CornerRadius.Value),
                    value.TryGetUnboxedValue<double>(Distance.Value));
            }
        }

        /// <summary>
        /// Segmenter indexes are plain TimeSpan ticks, so converting in either direction loses
        /// nothing.
        /// </summary>
        private static TimeSpan FromIndex(long index) => TimeSpan.FromTicks(index);
        private static long ToIndex(TimeSpan i) => i.Ticks;

        /// <summary>
        /// Component tags requested from the vector channel, before aliasing.
        /// </summary>
        private readonly IEnumerable<string> m_vectorChannelComponents = new[] { CornerRadius.Value, Distance.Value };

        private readonly ITrackSegmenter m_trackSegmenter;
        private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
        private readonly Lazy<ISecondaryTimeRegionNameProvider> m_timeRegionNameProvider;

        private const string s_vectorChannelTag = "channel.cornerradiusanddistance";

        private static readonly TimeSpan s_minimumStraightDuration = TimeSpan.FromSeconds(1d);
        private static readonly TimeSpan s_minimumCornerDuration = TimeSpan.FromSeconds(0.8d);
        private static readonly TimeSpan s_oneTick = TimeSpan.FromTicks(1L);
        private static readonly TimeSpan s_interval = TimeSpan.FromMilliseconds(100d);
    }
}
