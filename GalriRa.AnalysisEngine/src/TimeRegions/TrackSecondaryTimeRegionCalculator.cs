/*
 * Splits a time range of an outing into regions, one for each track segment whose end line the GPS
 * trace crosses. The constructor builds an intersection detector around the outing's center point
 * and requires a GPS vector channel provider that has all its components. CalculateAsync gets the
 * track's end intersection lines, reads timestamped GPS points for the range, and asks the
 * detector for the crossings of each line. Each first crossing is turned into an interpolated
 * timestamp that closes one region, and the next region starts one tick later. Any time left
 * before the range end becomes a trailing off-track region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ITrackSecondaryTimeRegionCalculator"/>
    public class TrackSecondaryTimeRegionCalculator : SecondaryTimeRegionCalculatorBase<TrackTimeRegionFactory>, ITrackSecondaryTimeRegionCalculator
    {
        #region Constructors

        public TrackSecondaryTimeRegionCalculator(IOutingDataProvider outingDataProvider,
                                                  IGpsVectorChannelDataProvider gpsVectorChannelDataProvider,
                                                  IntersectionDetectorFactory intersectionDetectorFactory,
                                                  TimestampedGpsPointFactory timestampedGpsPointFactory,
                                                  ITrackIntersectionLinesRepository trackIntersectionLinesRepository,
                                                  TimeRangeFactory timeRangeFactory,
                                                  TrackTimeRegionFactory timeRegionFactory,
                                                  TimeRegionCollectionFactory timeRegionCollectionFactory,
                                                  Lazy<ILogger> logger)
            : base(outingDataProvider,
                   timeRegionFactory,
                   timeRegionCollectionFactory,
                   logger)
        {
            // The detector factory is only invoked at the end of the constructor, but it is
            // null-checked first so that a missing factory fails before any other validation.
            intersectionDetectorFactory.ThrowIfNull(nameof(intersectionDetectorFactory));

            // The center point is required because it is the only input to the intersection
            // detector built below.
            var centerPoint = outingDataProvider.Outing.CenterPoint;
            if (centerPoint is null)
                throw new ArgumentException($"The underlying {nameof(IOuting)}'s {nameof(IOuting.CenterPoint)} must not be null.", nameof(outingDataProvider));

            m_gpsVectorChannelDataProvider = gpsVectorChannelDataProvider.ThrowIfNull(nameof(gpsVectorChannelDataProvider));
            m_timestampedGpsPointFactory = timestampedGpsPointFactory.ThrowIfNull(nameof(timestampedGpsPointFactory));
            m_trackIntersectionLinesRepository = trackIntersectionLinesRepository.ThrowIfNull(nameof(trackIntersectionLinesRepository));
            m_timeRangeFactory = timeRangeFactory.ThrowIfNull(nameof(timeRangeFactory));

            // This check runs after the null check above, so HasComponents is never read on a null
            // provider.
            if (!gpsVectorChannelDataProvider.HasComponents)
                throw new ArgumentException("Must be initialized and contain all GPS components.", nameof(gpsVectorChannelDataProvider));

            m_intersectionDetector = intersectionDetectorFactory(centerPoint);
        }

        #endregion Constructors

        #region Instance methods

        /// <inheritdoc/>
        public override async Task<ITimeRegionCollection> CalculateAsync(ITimeRange range,
                                                                         ITrackDefinition trackDefinition,
                                                                         CancellationToken cancellationToken = default)
        {
            range.ThrowIfNull(nameof(range));
            trackDefinition.ThrowIfNull(nameof(trackDefinition));

            var timeRegions = new System.Collections.ObjectModel.Collection<ITimeRegion>();
            // When the track yields no end lines, the whole block is skipped and an empty
            // collection is returned.
            var intersectionLines = m_trackIntersectionLinesRepository.GetEndIntersectionLines(trackDefinition);

            // Track regions - time spent along the track
            if (intersectionLines.Any())
            {
                // Points up to 0.1 s past range.End are included. A line crossed just before
                // range.End can then still be bracketed by a following point.
                var timeRange = m_timeRangeFactory(range.Start, range.End + s_oneTenthSecond);
                var (success, timeStampedGpsPoints) = await TryGetTimestampedGpsPoints(timeRange,
                                                                                       cancellationToken)
                                                                 .ConfigureAwait(false);
                if (success)
                {
                    // The intersections list is indexed in parallel with intersectionLines. Entry
                    // i holds the crossings of line i.
                    var (didFind, intersectionsList) = m_intersectionDetector.DetectConsecutiveIntersectionsAsList(intersectionLines, timeStampedGpsPoints!);
                    var lastEndHit = range.Start;

                    if (didFind)
                    {
                        for (int i = 0, count = intersectionLines.Count; i < count; i++)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            // Line i is paired with trackDefinition.Segments[i] by position. Only
                            // the first crossing of each line closes a region.
                            var intersections = intersectionsList![i];

                            // A line with no crossing adds no region. The next region then starts
                            // from the unchanged lastEndHit and so also covers the skipped
                            // segment's time.
                            if (intersections.Any())
                            {
                                var segment = trackDefinition.Segments[i];

                                var firstIntersection = intersections[0];
                                var timestamp = CalculateTimestamp(firstIntersection);

                                var regionType = segment.TrackSegmentTypeTag.ConvertToTimeRegionType();

                                var region = TimeRegionFactory(lastEndHit,
                                                               timestamp,
                                                               regionType,
                                                               i,
                                                               segment.Name);

                                timeRegions.Add(region);

                                // The one-tick offset keeps adjacent regions from sharing their
                                // boundary instant. For crossings at 30 s and 70 s in a 0–100 s
                                // range, the regions are [0, 30 s] and [30 s + 1 tick, 70 s].
                                lastEndHit = timestamp + s_oneTick;
                            }
                        }
                    }

                    // When no line was crossed, no off-track region is added either, and the
                    // result is empty.
                    if (timeRegions.Count > 0)
                    {
                        var lastRegion = timeRegions.Last()!;

                        // A crossing inside the extra 0.1 s can end the last region after
                        // range.End, and then no filler is added. In the 0–100 s example, the
                        // filler is [70 s + 1 tick, 100 s].
                        if (lastRegion.End < range.End)
                        {
                            var finalSegmentEnd = range.End;
                            var finalSegment = TimeRegionFactory(lastEndHit,
                                                                 finalSegmentEnd,
                                                                 TimeRegionType.OffTrack,
                                                                 fillerIndex,
                                                                 Resources.TrackSecondaryTimeRegionCalculator_Offtrack);

                            timeRegions.Add(finalSegment);
                        }
                    }
                }
            }

            return TimeRegionCollectionFactory(timeRegions);
        }

        /// <summary>
        /// Returns a <see cref="bool"/> indicating whether there were
        /// any GPS points, and the <see cref="IReadOnlyList{ITimestampedGpsPoint}"/> that
        /// represents the points in the dataset.
        /// </summary>
        /// <param name="timeRange">An <see cref="ITimeRange"/> representing the time range to extract.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/>.</param>
        /// <returns>The extracted <see cref="IReadOnlyList{ITimestampedGpsPoint}"/>.</returns>
        private async Task<(bool Success, IReadOnlyList<ITimestampedGpsPoint>? Points)> TryGetTimestampedGpsPoints(ITimeRange timeRange, CancellationToken cancellationToken)
        {
            IReadOnlyList<ITimestampedGpsPoint>? points = null;

            // A null sequence from the provider is the only failure case. An empty sequence still
            // produces an empty list and counts as success.
            if (m_gpsVectorChannelDataProvider.GetGpsPointsInRangeAsync(timeRange, cancellationToken) is var pointTuples && pointTuples is object)
            {
                // The factory receives the tuple's second item first and its first item second.
                var list = await pointTuples.Select(tuple => m_timestampedGpsPointFactory(tuple.Item2, tuple.Item1))
                                            .ToListAsync(cancellationToken)
                                            .ConfigureAwait(false);

                points = list;
            }

            return (points is object, points);
        }

        /// <summary>
        /// Linearly interpolates the crossing time between the two points that bracket the line.
        /// For example, with a previous point at 10.0 s, a next point at 10.2 s and a fraction of
        /// 0.25, the gap is 2,000,000 ticks × 0.25 = 500,000 ticks, which gives 10.05 s. The casts
        /// rely on the detector returning the ITimestampedGpsPoint instances it was given.
        /// </summary>
        private static TimeSpan CalculateTimestamp(IIntersection intersection)
        {
            var previousTimestamp = ((ITimestampedGpsPoint)intersection.PreviousPoint).Timestamp;
            var fraction = intersection.FractionBetweenPreviousAndNext;
            var timeDiff = ((ITimestampedGpsPoint)intersection.NextPoint).Timestamp.Subtract(previousTimestamp);
            // The cast to long truncates fractional ticks toward zero.
            var timeGap = TimeSpan.FromTicks((long)(timeDiff.Ticks * fraction));
            var newTime = previousTimestamp.Add(timeGap);

            return newTime;
        }

        #endregion Instance methods

        #region Instance fields

        private readonly IGpsVectorChannelDataProvider m_gpsVectorChannelDataProvider;
        private readonly TimestampedGpsPointFactory m_timestampedGpsPointFactory;
        private readonly ITrackIntersectionLinesRepository m_trackIntersectionLinesRepository;
        private readonly TimeRangeFactory m_timeRangeFactory;
        private readonly IIntersectionDetector m_intersectionDetector;

        #endregion Instance fields

        #region Static fields

        private static readonly TimeSpan s_oneTick = TimeSpan.FromTicks(1L);
        static readonly TimeSpan s_oneTenthSecond = TimeSpan.FromSeconds(0.1d);

        #endregion Static fields
        #region Consts

        /// <summary>
        /// This index marks the trailing off-track region as not belonging to any track segment.
        /// </summary>
        const int fillerIndex = -1;

        #endregion Consts
    }
}
