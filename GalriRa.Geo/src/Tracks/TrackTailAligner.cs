/*
 * Blends the end of a closed track into its start by pulling the last points toward the first
 * point. Points are walked backward from the last one. The last point is replaced by the first
 * point, and earlier points are shifted by the same latitude, longitude, altitude and heading
 * offset, scaled by a factor that halves with distance; the walk stops once that factor drops
 * below 0.05. The shifted points then overwrite the tail of the segment list in forward order,
 * with cumulative distances recomputed from the point just before the tail and segments rebuilt
 * through the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Extensions;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// Provides functionality that moves the tail of a closed track towards the head.
    /// </summary>
    public class TrackTailAligner : ITrackTailAligner
    {
        /// <summary>
        /// Upper limit for the falloff distance. The caller uses a quarter of the total track
        /// distance when that is smaller; for example, a total of 2000 gives 500.
        /// </summary>
        private const double s_realignPointsDefaultMaxDistance = 850;
        /// <summary>
        /// Factor at which the falloff ends. The point where the factor drops below this value, and
        /// every point before it, is left unchanged.
        /// </summary>
        private const double s_realignPointsEndScale = 0.05;

        private readonly TrackSegmentFactory m_trackSegmentFactory;
        private readonly TrackPointFactory m_trackPointFactory;
        private readonly GpsPointSiFactory m_gpsPointFactory;
        private readonly IDistanceCalculator m_distanceCalculator;

        /// <summary>
        /// Creates a new instance of the <see cref="Tracks.TrackTailAligner"/> class.
        /// </summary>
        public TrackTailAligner(
            TrackSegmentFactory trackSegmentFactory,
            TrackPointFactory trackPointFactory,
            GpsPointSiFactory gpsPointFactory,
            IDistanceCalculator distanceCalculator)
        {
            m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
            m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
        }

        /// <inheritdoc/>
        public IReadOnlyList<ITrackSegment> AlignTrackTailWithHead(IEnumerable<ITrackSegment> trackSegments)
        {
            // Copied into a list so segments can be replaced in place and the same list returned.
            var segments = trackSegments.ToList();
            AlignTrackTailWithHead(segments);
            return segments;
        }

        private void AlignTrackTailWithHead(IList<ITrackSegment> segments)
        {
            // An empty list is returned unchanged.
            if (segments.Count == 0)
            {
                return;
            }

            // The target is the first point of the first segment. The total comes from the
            // cumulative Distance of the last point.
            ITrackPoint firstPoint =  segments[0].Points[0];
            double totalDistance = segments.Last().Points.Last().Distance;
            IEnumerable<ITrackPoint> pointsInReverseOrder = segments
                .InReverse()
                .SelectMany(segment => segment.Points.InReverse());

            IReadOnlyList<(IGpsPoint point, double heading)> newPoints = RealignPoints
                (pointsInReverseOrder,
                 firstPoint,
                 Math.Min(totalDistance * 0.25, s_realignPointsDefaultMaxDistance));

            // newPoints are built from the track's end backward, so reversing them puts them in
            // track order for overwriting the tail.
            UpdateTrackTail(segments, newPoints.InReverse(), newPoints.Count);
        }

        /// <summary>
        /// Realigns a collection of points relative to a point. The collection is enumerated partially.
        /// </summary>
        /// <param name="points">The points to realign.</param>
        /// <param name="targetPoint">The point to realign the points to</param>
        /// <param name="maxDistance">
        /// The Distance from the targetPoint from when the realignment behavior starts to subside.
        /// </param>
        /// <returns>The new points.</returns>
        private IReadOnlyList<(IGpsPoint point, double heading)> RealignPoints(
            IEnumerable<ITrackPoint> points,
            ITrackPoint targetPoint,
            double maxDistance = s_realignPointsDefaultMaxDistance)
        {
            var positionDistances = new List<(IGpsPoint point, double heading)>();
            IEnumerator<ITrackPoint> enumerator = points.GetEnumerator();
            // The first point enumerated is the track's last point. Its slot takes the target
            // itself, which is why the offsets are measured from it.
            enumerator.MoveNext();
            ITrackPoint first = enumerator.Current;

            // Total distance that needs to be moved
            double totalDistanceX = targetPoint.GpsPoint.Latitude  - first.GpsPoint.Latitude;
            double totalDistanceY = targetPoint.GpsPoint.Longitude - first.GpsPoint.Longitude;
            double totalDistanceZ = targetPoint.GpsPoint.Altitude  - first.GpsPoint.Altitude;
            // Signed shortest heading change, so the tail turns the short way round.
            double totalHeadingDistance = HeadingDifference(first.Heading, targetPoint.Heading);
            positionDistances.Add((targetPoint.GpsPoint, targetPoint.Heading));

            // Chosen so that scale = 0.5^(d·rate) equals exactly 0.05 at d = maxDistance. For
            // example, with maxDistance 500, the scale at 250 is √0.05 ≈ 0.224.
            double rate = Math.Log(s_realignPointsEndScale) / (Math.Log(0.5) * maxDistance);

            while (enumerator.MoveNext())
            {
                ITrackPoint point = enumerator.Current;
                // Distance along the track from the last point, taken from the cumulative
                // distances.
                double distanceFromTarget = Math.Abs(first.Distance - point.Distance);
                double scale = Math.Pow(0.5, distanceFromTarget * rate);

                // Stops the walk; the remaining points are neither enumerated nor changed.
                if (scale < s_realignPointsEndScale)
                {
                    break;
                }

                double x = point.GpsPoint.Latitude  + totalDistanceX * scale;
                double y = point.GpsPoint.Longitude + totalDistanceY * scale;
                double z = point.GpsPoint.Altitude  + totalDistanceZ * scale;
                // The shifted heading is reduced modulo 2π by the library's Mod.
                double heading = Qualefen.Data.Math.Mod(point.Heading + totalHeadingDistance * scale, 2 * Math.PI);
                positionDistances.Add((m_gpsPointFactory(x, y, z), heading));
            }

            return positionDistances;
        }

        private void UpdateTrackTail(
            IList<ITrackSegment> segments,
            IEnumerable<(IGpsPoint point, double heading)> newPoints,
            int newPointsCount)
        {
            // Walks segments backward, subtracting their point counts until the tail count is
            // covered; pointIndex is where replacement starts. For example, with final segments of
            // 4 and 6 points and 8 new points: 8−6=2, then 2−4=−2, so points 2–3 of the earlier
            // segment and all 6 of the last are replaced.
            int segmentIndex = segments.Count - 1;
            int pointIndex = -1;
            int toMove = newPointsCount;

            // Find the segment and the point where the tail starts
            for (; segmentIndex >= 0; segmentIndex--)
            {
                toMove -= segments[segmentIndex].Points.Count;

                if (toMove <= 0)
                {
                    pointIndex = -toMove;
                    break;
                }
            }

            IEnumerator<(IGpsPoint point, double heading)> enumerator = newPoints.GetEnumerator();
            // Distances chain from the point just before the tail. When the tail starts at a
            // segment's first point, that is the previous segment's last point.
            ITrackPoint segmentStartPoint = pointIndex > 0
                ? segments[segmentIndex].Points[pointIndex - 1]
                : segments[segmentIndex - 1].Points.Last();

            // Replace the points
            for (int i = segmentIndex; i < segments.Count; i++)
            {
                ITrackSegment segment = segments[i];
                ITrackPoint[] points = segment.Points.ToArray();

                for (int j = pointIndex; j < points.Length; j++)
                {
                    ITrackPoint originalPoint = points[j];
                    enumerator.MoveNext();
                    (IGpsPoint point, double heading) newPoint = enumerator.Current;

                    // Each new point becomes the next predecessor, so cumulative Distance grows
                    // from the previously written point. The original satellite count is kept.
                    points[j] = segmentStartPoint = CreateTrackPoint
                        (newPoint.point, newPoint.heading, originalPoint.NumberOfSatellites, segmentStartPoint);
                }

                // Update the segment with the new track points
                segments[i] = m_trackSegmentFactory(segment.Name, segment.TrackSegmentTypeTag, points);
                // Only the first segment touched starts partway through; every later segment is
                // replaced from its first point.
                pointIndex = 0;
            }
        }

        /// <summary>
        /// For inputs within one turn, the result falls in [−π, π]. For example, going from 350° to
        /// 10° gives +20° rather than −340°.
        /// </summary>
        private static double HeadingDifference(double from, double to)
        {
            double d = to - from;

            if (d > Math.PI)
            {
                d -= 2 * Math.PI;
            }
            else if (d < -Math.PI)
            {
                d += 2 * Math.PI;
            }

            return d;
        }

        private ITrackPoint CreateTrackPoint(
            IGpsPoint point, double heading, byte? numberOfSatellites, ITrackPoint previousPoint)
        {
            // Adds the calculated step from the previous point to that point's cumulative
            // distance.
            double distance = previousPoint.Distance + m_distanceCalculator.CalculateDistance(point, previousPoint.GpsPoint);
            return m_trackPointFactory(point, heading, distance, numberOfSatellites);
        }
    }
}
