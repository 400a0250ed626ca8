using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <summary>
    /// Calculates the <see cref="TimeRegion"/> within a point-to-point track.
    /// </summary>
    public class PointToPointTrackTimeRegionCalculator : TrackTimeRegionCalculatorBase, IPointToPointTrackTimeRegionCalculator
    {
        /// <summary>
        /// These indices match the order of the lines built in TryGetIntersectionLines: the start
        /// line comes first and the finish line second.
        /// </summary>
        private const int s_startIndex = 0;
        private const int s_finishIndex = 1;
        private static readonly IReadOnlyList<OutingTypeTag> s_supportedOutingTypeTags = new OutingTypeTag[]
        {
            Tags.OutingTypeTags.Autocross,
            Tags.OutingTypeTags.Rally
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="PointToPointTrackTimeRegionCalculator"/> type.
        /// </summary>
        /// <param name="outingDataProvider">The <see cref="IOutingDataProvider"/> for the outing.</param>
        /// <param name="gpsVectorChannelDataProvider">The <see cref="IGpsVectorChannelDataProvider"/> </param>
        /// <param name="timeRegionNameProvider">The <see cref="IPointToPointLapTimeRegionNameProvider"/> to use to name time regions.</param>
        /// <param name="timeRegionFactory">The <see cref="TimeRegionFactory"/> to use when creating <see cref="ITimeRegion"/> objects.</param>
        /// <param name="timeRegionCollectionFactory">The <see cref="TimeRegionCollectionFactory"/> to use when creating <see cref="ITimeRegionCollection"/> objects.</param>
        /// <param name="logger">The <see cref="ILogger"/> to log to.</param>
        /// <param name="intersectionDetectorFactory">The <see cref="IntersectionDetectorFactory"/> to use to create <see cref="IIntersectionDetector"/> instances.</param>
        /// <param name="timestampedGpsPointFactory">The <see cref="TimestampedGpsPointFactory"/> to use to create <see cref="ITimestampedGpsPoint"/>
        /// instances.</param>
        public PointToPointTrackTimeRegionCalculator(IOutingDataProvider outingDataProvider, IGpsVectorChannelDataProvider gpsVectorChannelDataProvider, IPointToPointLapTimeRegionNameProvider timeRegionNameProvider, TimeRegionFactory timeRegionFactory, TimeRegionCollectionFactory timeRegionCollectionFactory, ILogger logger, IntersectionDetectorFactory intersectionDetectorFactory, TimestampedGpsPointFactory timestampedGpsPointFactory)
            : base(outingDataProvider, gpsVectorChannelDataProvider, timeRegionNameProvider, timeRegionFactory, timeRegionCollectionFactory, logger, intersectionDetectorFactory, timestampedGpsPointFactory, s_supportedOutingTypeTags)
        {
        }

        /// <inheritdoc/>
        protected override async Task<(ICollection<ITimeRegion> TimeRegions, TimeSpan LastRegionEnd)> CalculateTimeRegionsAsync(ITrackDefinition trackDefinition, CancellationToken cancellationToken = default)
        {
            trackDefinition.ThrowIfNull(nameof(trackDefinition));

            Collection<ITimeRegion> timeRegions = new();
            TimeSpan currentTime = TimeSpan.Zero;
            (bool haveLines, IReadOnlyList<(IGpsPoint intersectionSegmentStart, IGpsPoint intersectionSegmentEnd)> intersectionLines) = TryGetIntersectionLines(trackDefinition);
            if (haveLines)
            {
                (bool haveTrace, IReadOnlyList<ITimestampedGpsPoint> traceWindow) = await TryGetTimestampedGpsPoints(cancellationToken).ConfigureAwait(false);
                if (haveTrace)
                {
                    (_, IReadOnlyList<IReadOnlyList<IIntersection>> intersections) = IntersectionDetector.DetectConsecutiveIntersectionsAsList(intersectionLines, traceWindow);
                    IReadOnlyList<IIntersection> starts = intersections[s_startIndex];
                    IReadOnlyList<IIntersection> finishes = intersections[s_finishIndex];
                    // Each finish is paired with the start at the same index. The loop stops at
                    // the first finish that has no start, so any unmatched trailing finishes are
                    // ignored.
                    for (var i = 0; i < finishes.Count; i++)
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        IIntersection? start = starts.ElementAtOrDefault(i);
                        if (start == null)
                        {
                            break;
                        }
                        TimeSpan startTime = CalculateTimestamp(start);
                        // The out-lap ends one tick before the lap starts, so the two inclusive
                        // regions do not overlap.
                        TimeSpan prevEnd = startTime.Subtract(OneTick);

                        // Add invalid or rolling timeregion
                        // In the case of an erroneous starting tap (start after finish), the TimeSpan value is less than 0. Add only time regions greater than zero.
                        if (prevEnd >= TimeSpan.Zero) timeRegions.Add(TimeRegionFactory(currentTime, prevEnd, TimeRegionType.OutLap));

                        // Calculate finish/active lap time
                        IIntersection finish = finishes[i];
                        TimeSpan finishTime = CalculateTimestamp(finish);
                        timeRegions.Add(TimeRegionFactory(startTime, finishTime, TimeRegionType.Lap));       
                        // The next out-lap begins one tick after this finish. The returned
                        // currentTime tells the caller where uncovered time starts.
                        currentTime = finishTime + OneTick;
                    }
                }
            }
            
            return (timeRegions, currentTime);
        }

        private static (bool HaveLines, IReadOnlyList<(IGpsPoint LineSegmentStart, IGpsPoint LineSegmentEnd)> intersectionLines) TryGetIntersectionLines(ITrackDefinition trackDefinition)
        {
            ITrackMarker? start = null;
            ITrackMarker? finish = null;
            var haveLines = false; 
            // Only the first start line and the first finish line are used. Scanning stops as soon
            // as both are found.
            foreach (var m in trackDefinition.Markers.ToArray())
            {
                if (m.TrackMarkerTypeTag == TrackMarkerTypeTags.StartLine)
                {
                    start = m;
                }
                else if (m.TrackMarkerTypeTag == TrackMarkerTypeTags.FinishLine)
                {
                    finish = m;
                }
                haveLines = start != null && finish != null;
                if (haveLines)
                {
                    break;
                }
            }
            List<(IGpsPoint LineSegmentStart, IGpsPoint LineSegmentEnd)>? intersectionLines = null;
            if (haveLines)
            {
                intersectionLines = new List<(IGpsPoint intersectionSegmentStart, IGpsPoint intersectionSegmentEnd)>()
                {
                    (start!.Left, start.Right),     // Convention: the first boundary line is at index 0
                    (finish!.Left, finish.Right)    // Convention:  the second boundary line is at index 1
                };
            }

            // When haveLines is false the list is null despite its non-nullable type. Callers must
            // check haveLines before using it.
            return (haveLines, intersectionLines!);
        }
    }
}
