/*
 * Computes a crossing line at the last point of each track segment, built from that point's
 * position and heading by a calculator that is created lazily. The list overload returns one entry
 * per segment in input order, with (null, null) for a segment that has no points. The
 * track-definition overload pairs those lines with their segments and keeps only lines with at
 * least one end set, keyed by the line tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// Generates intersection lines for track segments.
    /// </summary>
    public class TrackSegmentIntersectionLinesGenerator : ITrackSegmentIntersectionLinesGenerator
    {
        /// <summary>
        /// Lazy, so the calculator is created only on first use. That use happens only when some
        /// segment has at least one point.
        /// </summary>
        private readonly Lazy<IGpsIntersectionLineCalculator> m_gpsIntersectionLineCalculator;

        /// <summary>
        /// Creates a new instance of the <see cref="TrackSegmentIntersectionLinesGenerator"/> class.
        /// </summary>
        public TrackSegmentIntersectionLinesGenerator(Lazy<IGpsIntersectionLineCalculator> gpsIntersectionLineCalculator)
        {
            m_gpsIntersectionLineCalculator = gpsIntersectionLineCalculator ?? throw new ArgumentNullException(nameof(gpsIntersectionLineCalculator));
        }

        /// <inheritdoc/>
        public IReadOnlyList<(IGpsPoint Left, IGpsPoint Right)> GenerateEndIntersections(IReadOnlyList<ITrackSegment> segments)
        {
            if (segments == null)
            {
                throw new ArgumentNullException(nameof(segments));
            }

            // Exactly one entry is added per segment, so the list's indices line up with the
            // segments for the later zip.
            List<(IGpsPoint Left, IGpsPoint Right)> intersectionLines = new List<(IGpsPoint, IGpsPoint)>(segments.Count);

            foreach (ITrackSegment segment in segments)
            {
                (IGpsPoint Left, IGpsPoint Right) intersectionLine = (null, null);
                // An empty segment gives no last point, so its entry stays (null, null).
                ITrackPoint lastPoint = LastOrDefault(segment.Points);

                if (lastPoint != null)
                {
                    intersectionLine = m_gpsIntersectionLineCalculator.Value.CalculateIntersectionLine(lastPoint.GpsPoint, lastPoint.Heading);
                }

                intersectionLines.Add(intersectionLine);
            }

            return intersectionLines;
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<(IGpsPoint Left, IGpsPoint Right), ITrackSegment> GenerateEndIntersections(ITrackDefinition trackDefinition)
        {
            if (trackDefinition == null)
            {
                throw new ArgumentNullException(nameof(trackDefinition));
            }

            IReadOnlyList<ITrackSegment> segments = trackDefinition.Segments;
            IReadOnlyList<(IGpsPoint Left, IGpsPoint Right)> intersectionLines = GenerateEndIntersections(segments);

            // Tuple keys compare their points using the points' own equality. If two segments
            // produce equal lines, ToDictionary throws ArgumentException.
            return Zip(intersectionLines, segments)
                .Where(entry => entry.First.Left != null || entry.First.Right != null) // We only want the vaild lines
                .ToDictionary(entry => entry.First, entry => entry.Second);
        }

        private static T LastOrDefault<T>(IReadOnlyList<T> list)
        {
            int count = list.Count;
            // Returns default (null for reference types) for an empty list, where Enumerable.Last
            // would throw.
            return count > 0 ? list[count - 1] : default;
        }

        /// <summary>
        /// Zip stops at the shorter sequence. Here both sequences have the same length, one entry
        /// per segment.
        /// </summary>
        private static IEnumerable<(TFirst First, TSecond Second)> Zip<TFirst, TSecond>
            (IEnumerable<TFirst> first, IEnumerable<TSecond> second) =>
            first.Zip(second, (f, s) => (f, s));
    }
}
