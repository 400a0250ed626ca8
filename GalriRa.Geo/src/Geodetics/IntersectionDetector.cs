/*
 * Finds where a sequence of GPS track points crosses one or more lines, each given by two GPS
 * endpoints. Everything is projected into a flat local frame around the origin chosen at
 * construction, and each pair of consecutive points forms a segment that is tested only against
 * the line currently expected. A hit is interpolated back to a GPS point and recorded, then the
 * expectation moves to the next line, wrapping after the last, so lines are matched in cyclic
 * order. Results are one list per line, with a shared static empty list standing for lines never
 * crossed.
 */
using GalriRa.Geo.Geodetics.Interpolation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Geo.Geodetics
{
    public class IntersectionDetector : IIntersectionDetector
    {
        #region Fields

        /// <summary>
        /// Shared by every slot that has no crossing and compared by reference to spot the first
        /// hit. Because it is static and handed to callers, adding to it would change what every
        /// later call returns for uncrossed lines.
        /// </summary>
        private static readonly List<IIntersection> s_empty = new List<IIntersection>(0);
        private readonly IOriginPoint m_origin;
        private readonly IGpsToCartesianPointConverter m_cartesianRelativePointConverter;
        /// <summary>
        /// Resolved only when the first crossing is found.
        /// </summary>
        private readonly Lazy<IGpsPointInterpolator> m_angleInterpolator;
        private readonly IntersectionFactory m_intersectionFactory;

        #endregion Fields

        #region Constructors

        public IntersectionDetector(IGpsPoint originGpsPoint, OriginPointFactory originPointFactory, IGpsToCartesianPointConverter gpsToCartesianPointConverter, Lazy<IGpsPointInterpolator> angleInterpolator, IntersectionFactory intersectionFactory)
        {
            if (originGpsPoint == null)
            {
                throw new ArgumentNullException(nameof(originGpsPoint));
            }

            if (originPointFactory == null)
            {
                throw new ArgumentNullException(nameof(originPointFactory));
            }

            // The origin is fixed for the life of the detector, and every line and point is
            // converted relative to it.
            m_origin = originPointFactory(originGpsPoint);
            m_cartesianRelativePointConverter = gpsToCartesianPointConverter ?? throw new ArgumentNullException(nameof(gpsToCartesianPointConverter));
            m_angleInterpolator = angleInterpolator ?? throw new ArgumentNullException(nameof(angleInterpolator));
            m_intersectionFactory = intersectionFactory ?? throw new ArgumentNullException(nameof(intersectionFactory));
        }

        #endregion Constructors

        #region Methods

        public (bool success, IEnumerable<IIntersection> intersections) DetectIntersections((IGpsPoint p1, IGpsPoint p2) intersectionLine, IEnumerable<IGpsPoint> points)
        {
            if (intersectionLine.p1 == null || intersectionLine.p2 == null)
            {
                throw new ArgumentNullException(nameof(intersectionLine));
            }

            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            IEnumerable<IIntersection> intersections = null;

            // Treats the single line as a one-line cycle, so every crossing is matched against it.
            var (success, intersectionsAsLists) = DetectConsecutiveIntersections(new List<(IGpsPoint p1, IGpsPoint p2)> { intersectionLine }, points);

            if (success)
            {
                intersections = intersectionsAsLists[0];
            }

            // On failure the returned sequence is null rather than empty.
            var returnSuccess = intersections != null;

            return (returnSuccess, intersections);
        }

        public (bool success, IReadOnlyList<IReadOnlyList<IIntersection>> intersections) DetectConsecutiveIntersectionsAsList(IReadOnlyList<(IGpsPoint p1, IGpsPoint p2)> intersectionLines, IEnumerable<IGpsPoint> points)
        {
            // An empty list also throws ArgumentNullException, since there would be no line to
            // test against.
            if (intersectionLines == null || intersectionLines.Count < 1)
            {
                throw new ArgumentNullException(nameof(intersectionLines));
            }

            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            var allIntersections = new List<IIntersection>[intersectionLines.Count];
            // Every slot starts as the shared sentinel, so a line with no crossing still yields an
            // empty list, not null.
            Fill(allIntersections, s_empty);

            // ToList converts the lines once now, instead of again on every lookup inside the
            // loop.
            var relativeIntersectionLines = intersectionLines.Select(i => 
            {
                var p1 = m_cartesianRelativePointConverter.Convert2D(i.p1, m_origin);
                var p2 = m_cartesianRelativePointConverter.Convert2D(i.p2, m_origin);
                return (p1, p2);
            }).ToList();
            // Index of the line the next crossing must hit; it moves forward only after a hit.
            var intersectionLinesCount = 0;

            var success = false;

            var earlierIntersectionPoint = default(IGpsPoint);
            var earlierIntersectionPointRelativeXY = default(ICartesianPoint2D);

            foreach (var intersectionPoint in points)
            {
                var intersectionPointRelativeXY = m_cartesianRelativePointConverter.Convert2D(intersectionPoint, m_origin);
                var interpolatedPoint = default(IGpsPoint);
                var fractionBetweenPoints = default(double?);

                // The first point has no segment to test, and neither does a point that follows a
                // crossing landing exactly on the previous point.
                if(earlierIntersectionPoint != null)
                {
                    // Example: a line from (0,−1) to (0,1) and a segment from (−1,0) to (3,0)
                    // cross a quarter of the way along the segment, so the fraction is 0.25 and
                    // the GPS points are interpolated at 0.25.
                    var (intersected, fraction) = DetectIntersectionAndCalculateFraction(relativeIntersectionLines[intersectionLinesCount], (earlierIntersectionPointRelativeXY, intersectionPointRelativeXY));

                    if (intersected)
                    {
                        fractionBetweenPoints = fraction;

                        interpolatedPoint = m_angleInterpolator.Value.Interpolate(earlierIntersectionPoint, intersectionPoint, fractionBetweenPoints.Value);

                        var singleIntersection = m_intersectionFactory(earlierIntersectionPoint, intersectionPoint, interpolatedPoint, fractionBetweenPoints.Value);
                        
                        var existingIntersections = allIntersections[intersectionLinesCount];

                        // Replaces the sentinel with a fresh list on the first hit for this line;
                        // success turns true here and never goes back to false.
                        if(existingIntersections == s_empty)
                        {
                            allIntersections[intersectionLinesCount] = existingIntersections = new List<IIntersection>();
                            success = true;
                        }

                        existingIntersections.Add(singleIntersection);

                        // Example with three lines: after a hit on index 2 the counter becomes 3 %
                        // 3 = 0, so the next crossing must be on the first line again.
                        intersectionLinesCount++;
                        intersectionLinesCount %= intersectionLines.Count;
                    }
                }

                // When the crossing falls exactly on the current point (fraction 1.0), the next
                // segment would start on the line and report the same crossing at fraction 0.
                // Clearing the previous point skips that segment; misses read as 0 and keep the
                // point.
                earlierIntersectionPoint = fractionBetweenPoints.GetValueOrDefault() == 1.0 ? null : intersectionPoint;
                earlierIntersectionPointRelativeXY = intersectionPointRelativeXY;
            }

            return (success, allIntersections);
        }

        public (bool success, IReadOnlyDictionary<int, List<IIntersection>> intersections) DetectConsecutiveIntersections(IReadOnlyList<(IGpsPoint p1, IGpsPoint p2)> intersectionLines, IEnumerable<IGpsPoint> points)
        {
            var (success, intersections) = DetectConsecutiveIntersectionsAsList(intersectionLines, points);

            // Keys are line indexes 0..n−1, and every index is present, including lines still
            // holding the shared empty list. The cast succeeds because the array holds List
            // instances.
            var dictionaryIntersections = intersections.Select((intersections, i) => (i, (List<IIntersection>)intersections)).ToDictionary(entry => entry.Item1, entry => entry.Item2);

            return (success, dictionaryIntersections);
        }

        /// <summary>
        /// The first line must already be in this detector's local frame; only the second pair is
        /// converted from GPS here, and the returned fraction is measured along that second pair.
        /// </summary>
        public (bool intersected, double fractionBetweenP1AndP2) DetectIntersectionAndCalculateFraction((ICartesianPoint2D l1p1, ICartesianPoint2D l1p2) relativeIntersection, (IGpsPoint l2p1, IGpsPoint l2p2) otherLine)
        {
            if (relativeIntersection.l1p1 == null || relativeIntersection.l1p2 == null)
            {
                throw new ArgumentNullException(nameof(relativeIntersection));
            }

            if (otherLine.l2p1 == null || otherLine.l2p2 == null)
            {
                throw new ArgumentNullException(nameof(otherLine));
            }

            var relativeOtherLineP1XY = m_cartesianRelativePointConverter.Convert2D(otherLine.l2p1, m_origin);
            var relativeOtherLineP2XY = m_cartesianRelativePointConverter.Convert2D(otherLine.l2p2, m_origin);

            return DetectIntersectionAndCalculateFraction(relativeIntersection, (relativeOtherLineP1XY, relativeOtherLineP2XY));
        }

        /// <summary>
        /// Solves both lines against one shared denominator: aFraction is the position along the
        /// first line and bFraction the position along the second pair. The returned fraction is
        /// bFraction, which callers use to place the crossing on the track segment. Endpoints count
        /// as hits because either fraction may equal 0 or 1.
        /// </summary>
        private static (bool intersected, double fractionBetweenP1AndP2) DetectIntersectionAndCalculateFraction((ICartesianPoint2D l1p1, ICartesianPoint2D l1p2) relativeIntersection, (ICartesianPoint2D l2p1, ICartesianPoint2D l2p2) otherLine)
        {
            double? fractionBetweenP1AndP2 = null;

            var (p1xy, p2xy) = relativeIntersection;
            var (p3xy, p4xy) = otherLine;

            var denominator = (p4xy.Y - p3xy.Y) * (p2xy.X - p1xy.X) - (p4xy.X - p3xy.X) * (p2xy.Y - p1xy.Y);

            var aNumerator = (p4xy.X - p3xy.X) * (p1xy.Y - p3xy.Y) - (p4xy.Y - p3xy.Y) * (p1xy.X - p3xy.X);
            var bNumerator = (p2xy.X - p1xy.X) * (p1xy.Y - p3xy.Y) - (p2xy.Y - p1xy.Y) * (p1xy.X - p3xy.X);

            // No double lies between zero and double.Epsilon, so this holds only for an exactly
            // zero denominator, which means the lines are parallel.
            if (Math.Abs(denominator) < double.Epsilon) // incredibly small
            {
                // Collinear lines are reported as a hit at fraction 0.5, while parallel but
                // separate lines give no hit.
                if (IsSameLine(aNumerator, bNumerator))
                {
                    fractionBetweenP1AndP2 = 0.5;
                }
            }
            else
            {
                var aFraction = aNumerator / denominator;
                var bFraction = bNumerator / denominator;

                if (!(aFraction < 0.0 || aFraction > 1.0 || bFraction < 0.0 || bFraction > 1.0))
                {
                    fractionBetweenP1AndP2 = bFraction;
                }
            }

            // A miss returns false with NaN as the fraction.
            return (fractionBetweenP1AndP2.HasValue, fractionBetweenP1AndP2.GetValueOrDefault(double.NaN));
        }

        /// <summary>
        /// With a zero denominator, both numerators being exactly zero means the two lines lie on
        /// the same infinite line.
        /// </summary>
        internal static bool IsSameLine(double numeratorA, double numeratorB)
        {
            return Math.Abs(numeratorA) < double.Epsilon && Math.Abs(numeratorB) < double.Epsilon;
        }

        private static void Fill<T>(T[] array, T value)
        {
            for (int i = 0, length = array.Length; i < length; i++)
            {
                array[i] = value;
            }
        }

        #endregion Methods
    }
}
