/*
 * Builds the same track driven the other way. Markers and segments come out in reverse order,
 * every point list is reversed, and headings, marker sides, start and finish tags and the
 * direction are all inverted. Cumulative distance is recomputed from the new first point: the
 * previous point and the running total are carried through each segment in turn. The track
 * distance calculator then recomputes length, bounds and center before the definition factory
 * builds the result.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace GalriRa.Geo.Tracks
{
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    public class TrackDefinitionReverser : ITrackDefinitionReverser
    {
        private readonly TrackMarkerFactory m_trackMarkerFactory;
        private readonly TrackSegmentFactory m_trackSegmentFactory;
        private readonly TrackPointFactory m_trackPointFactory;
        private readonly TrackDefinitionFactory m_trackDefinitionFactory;
        private readonly ITrackDistanceCalculator m_trackDistanceCalculator;
        private readonly IDistanceCalculator m_distanceCalculator;

        /// <summary>
        /// Creates a new <see cref="TrackDefinitionReverser" />.
        /// </summary>
        public TrackDefinitionReverser
        (
            TrackMarkerFactory trackMarkerFactory,
            TrackSegmentFactory trackSegmentFactory,
            TrackPointFactory trackPointFactory,
            TrackDefinitionFactory trackDefinitionFactory,
            ITrackDistanceCalculator trackDistanceCalculator,
            IDistanceCalculator distanceCalculator
        )
        {
            m_trackMarkerFactory = trackMarkerFactory.ThrowIfNull(nameof(trackMarkerFactory));
            m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
            m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
            m_trackDefinitionFactory = trackDefinitionFactory.ThrowIfNull(nameof(trackDefinitionFactory));
            m_trackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
        }

        /// <inheritdoc />
        public ITrackDefinition Reverse(ITrackDefinition trackDefinition)
        {
            trackDefinition.ThrowIfNull(nameof(trackDefinition));

            // Markers always need to be reversed, as for point to point tracks, the starting 
            // side of the marker when driving from start-to-end will be opposite of the side the 
            // marker is when driving from end-to-start
            var markers = trackDefinition.Markers
                .Reverse()
                .Select
                (m => m_trackMarkerFactory(
                        TryInvert(m.TrackMarkerTypeTag),
                        m.Right.Clone(),
                        m.Left.Clone()
                     ))
                .ToArray();

            // Every ReversePath call shares these two locals by ref, so distance keeps adding up
            // across segment boundaries. ToArray makes the segments get built once, in order.
            var cumulativeDistance = 0D;
            ITrackPoint previousPoint = null;

            var reversedSegments = trackDefinition.Segments
                .Reverse()
                .Select(s => m_trackSegmentFactory(
                        s.Name,
                        s.TrackSegmentTypeTag,
                        ReversePath(s.Points, ref previousPoint, ref cumulativeDistance)
                        )).ToArray();

            // The segments returned by the calculator are stored, not the ones built above. The
            // track type tag is kept as it is, and only the direction is inverted.
            var (length, minPoint, maxPoint, centerPoint, reversedSegments2) = m_trackDistanceCalculator.CalculateDistanceMinMaxAndCenterPoints(reversedSegments);

            return m_trackDefinitionFactory(trackDefinition.TrackTypeTag, trackDefinition.TrackDirection.TryInvert(), length, minPoint, maxPoint, centerPoint, markers, reversedSegments2);
        }

        /// <summary>
        /// Walks the points from last to first. The first point of the whole reversed track gets
        /// distance 0, and each later point adds its distance from the point visited just before,
        /// which may belong to the previous segment. The GPS point, satellite count and reversed
        /// heading are carried over.
        /// </summary>
        private IReadOnlyList<ITrackPoint> ReversePath(IReadOnlyList<ITrackPoint> points, ref ITrackPoint previousPoint, ref double culmulativeDistance)
        {
            var reversedPoints = new List<ITrackPoint>(points.Count);
            foreach (var point in points.Reverse())
            {
                if (previousPoint != null)
                {
                    culmulativeDistance += m_distanceCalculator.CalculateDistance(point.GpsPoint, previousPoint.GpsPoint);
                }

                var reveredPoint = m_trackPointFactory(
                    point.GpsPoint.Clone(),
                    ReverseHeading(point.Heading),
                    culmulativeDistance,
                    point.NumberOfSatellites);

                reversedPoints.Add(reveredPoint);
                previousPoint = point;
            }

            return reversedPoints;
        }

        /// <summary>
        /// Adds π and wraps only values above 2π. So π/2 gives 3π/2 and 3π/2 gives π/2, while
        /// exactly π gives 2π rather than 0.
        /// </summary>
        internal static double ReverseHeading(double heading)
        {
            var newHeading = heading + System.Math.PI;
            if (newHeading > System.Math.PI * 2)
            {
                newHeading %= System.Math.PI * 2;
            }

            return newHeading;
        }

        /// <summary>
        /// Swaps the start and finish line tags and returns every other tag, such as start/finish,
        /// unchanged. A valid marker mix therefore keeps the same counts after reversal.
        /// </summary>
        internal static TrackMarkerTypeTag TryInvert(TrackMarkerTypeTag trackMarkerTypeTag)
        {
            if (trackMarkerTypeTag == TrackMarkerTypeTags.StartLine)
            {
                trackMarkerTypeTag = TrackMarkerTypeTags.FinishLine;
            }
            else if (trackMarkerTypeTag == TrackMarkerTypeTags.FinishLine)
            {
                trackMarkerTypeTag = TrackMarkerTypeTags.StartLine;
            }

            return trackMarkerTypeTag;
        }
    }
}
