/*
 * Rebuilds a track definition so that it starts where new marker lines cross the recorded path
 * and, for point-to-point tracks, ends at the finish crossing. TryGenerate joins all segment
 * points into one path and notes where each segment ends. An intersection detector built around
 * the center point then finds the crossings of each marker's left-right line, and the first
 * crossing for each marker is mapped back to a segment and a point index. A circuit is rotated and
 * split at that point, and a point-to-point track is cut between start and finish, before length,
 * bounds and center are recomputed for the result.
 */
using GalriRa.Geo.Extensions;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;


namespace GalriRa.Geo.Tracks
{
    /// <inheritdoc />
    public class TrackDefinitionGenerator : ITrackDefinitionGenerator
    {
        private readonly IntersectionDetectorFactory m_intersectionDetectorFactory;
        private readonly TrackSegmentFactory m_trackSegmentFactory;
        private readonly TrackDefinitionFactory m_trackDefinitionFactory;
        private readonly ITrackDistanceCalculator m_trackDistanceCalculator;

        /// <summary>
        /// Creates a new <see cref="TrackDefinitionGenerator" />.
        /// </summary>
        public TrackDefinitionGenerator(
            IntersectionDetectorFactory intersectionDetectorFactory,
            TrackSegmentFactory trackSegmentFactory,
            TrackDefinitionFactory trackDefinitionFactory,
            ITrackDistanceCalculator trackDistanceCalculator)
        {
            m_intersectionDetectorFactory = intersectionDetectorFactory.ThrowIfNull(nameof(intersectionDetectorFactory));
            m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
            m_trackDefinitionFactory = trackDefinitionFactory.ThrowIfNull(nameof(trackDefinitionFactory));
            m_trackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
        }

        /// <inheritdoc />
        public (bool successful, ITrackDefinition definition) TryGenerate(ITrackDefinition trackDefinition, IReadOnlyList<ITrackMarker> markers)
        {
            trackDefinition.ThrowIfNull(nameof(trackDefinition));
            markers.ThrowIfNull(nameof(markers));
            // The marker count must match the type: one for a circuit, two for point-to-point. A
            // type that is neither passes with any non-empty count, but matches no case below, so
            // it yields no segments and returns (false, null).
            if (!markers.Any())
            {
                throw new ArgumentException($"{nameof(markers)} is empty.");
            }
            else if (trackDefinition.TrackTypeTag == TrackTypeTags.Circuit && markers.Count != 1)
            {
                throw new ArgumentException($"{nameof(markers)} should contain one track marker for a {TrackTypeTags.Circuit} track.");
            }
            else if (trackDefinition.TrackTypeTag.IsPointToPointTrack() && markers.Count != 2)
            {
                throw new ArgumentException($"{nameof(markers)} should contain two track markers for an {trackDefinition.TrackTypeTag} track.");
            }

            ITrackDefinition resultTrackDefinition = null;
            // trackPath holds the GPS points of every segment in order, and segmentPointMaxIndexes
            // holds, for each segment, the path index of its last point.
            var (trackPath, segmentPointMaxIndexes) = GetTrackPathAndSegmentPointIndex(trackDefinition);

            var intersectionDetector = m_intersectionDetectorFactory(trackDefinition.CenterPoint);
            // Each marker becomes a (Left, Right) pair in marker order, and the result is read as
            // one list of crossings per marker; only the first entry of each list is used below.
            var (foundIntersection, indexedIntersections) = intersectionDetector.DetectConsecutiveIntersectionsAsList
            (
                markers.Select(m => (m.Left, m.Right)).ToList(),
                trackPath
            );
            if (foundIntersection)
            {
                // Calculate and create the new track generated definition.
                List<ITrackSegment> generatedSegments = new List<ITrackSegment>();
                switch (trackDefinition.TrackTypeTag)
                {
                    case TrackTypeTag t when t == TrackTypeTags.Circuit:
                        var intersection = indexedIntersections[0][0];
                        var (segmentIndex, intersectionPointIndex) = GetIntersectionSegmentAndPointIndex(trackPath, segmentPointMaxIndexes, intersection);
                        generatedSegments = GetSegmentsForCircutTrack(trackDefinition, segmentIndex, intersectionPointIndex);
                        break;

                    case TrackTypeTag t when t.IsPointToPointTrack():
                        var (startIntersection, finishIntersection) = GetStartAndFinishIntersection(markers, indexedIntersections);
                        generatedSegments = TrimSegmentsForPointToPointTrack(trackPath, segmentPointMaxIndexes, trackDefinition, startIntersection, finishIntersection);
                        break;
                }

                if (generatedSegments.Count > 0)
                {
                    // The segments returned by the calculator are the ones stored, and the result
                    // carries the markers passed in rather than those of the old definition.
                    var (distance, minPoint, maxPoint, centerPoint, newSegments) = m_trackDistanceCalculator.CalculateDistanceMinMaxAndCenterPoints(generatedSegments);
                    resultTrackDefinition = m_trackDefinitionFactory(trackDefinition.TrackTypeTag, trackDefinition.TrackDirection, distance, minPoint, maxPoint, centerPoint, markers, newSegments);
                }
            }

            return (resultTrackDefinition != null, resultTrackDefinition);
        }

        /// <summary>
        /// Joins the segment points into one path and records cumulative last indexes. For segments
        /// of 3, 4 and 2 points the tracker goes -1, 2, 6, 8, which gives [2, 6, 8] over 9 points;
        /// starting at -1 makes each entry a zero-based index. An empty segment repeats the
        /// previous entry.
        /// </summary>
        private static (List<IGpsPoint>, List<int>) GetTrackPathAndSegmentPointIndex(ITrackDefinition trackDefinition)
        {
            var trackPathPoints = new List<IGpsPoint>();
            var segmentPointMaxIndexes = new List<int>();
            var segmentIndexTracker = -1;
            foreach (var segment in trackDefinition.Segments)
            {
                trackPathPoints.AddRange(segment.Points.Select(p => p.GpsPoint));
                segmentIndexTracker += segment.Points.Count;
                segmentPointMaxIndexes.Add(segmentIndexTracker);
            }

            return (trackPathPoints, segmentPointMaxIndexes);
        }

        /// <summary>
        /// Finds the crossing's NextPoint in the path with IndexOf, which returns the first equal
        /// point. It then walks to the first segment whose last index is at or beyond that index
        /// and subtracts the segment's first path index. With [2, 6, 8] and index 5, segment 0 is
        /// passed (segmentMinRange becomes 3) and segment 1 matches, giving (1, 2). If no segment
        /// matches, (0, 0) is returned.
        /// </summary>
        private static (int, int) GetIntersectionSegmentAndPointIndex(List<IGpsPoint> trackPath, List<int> segmentPointMaxIndexes, IIntersection intersection)
        {
            var index = trackPath.IndexOf(intersection.NextPoint);
            var segmentIndex = 0;
            var pointsIndex = 0;
            var segmentMinRange = 0;
            for (var i = 0; i < segmentPointMaxIndexes.Count; i++)
            {
                var maxIndex = segmentPointMaxIndexes[i];
                if (index <= maxIndex)
                {
                    segmentIndex = i;
                    pointsIndex = index - segmentMinRange;
                    break;
                }
                segmentMinRange = maxIndex + 1;
            }
            return (segmentIndex, pointsIndex);
        }


        /// <summary>
        /// Pairs marker i with the first crossing in indexedIntersections[i] and stores it as start
        /// or finish according to the marker's tag. A marker with any other tag leaves its slot
        /// null, and trimming then falls back to the track's own first or last point.
        /// </summary>
        private static (IIntersection, IIntersection) GetStartAndFinishIntersection(IReadOnlyList<ITrackMarker> markers, IReadOnlyList<IReadOnlyList<IIntersection>> indexedIntersections)
        {
            IIntersection startIntersection = null;
            IIntersection finishIntersection = null;
            for (var i = 0; i < markers.Count; i++)
            {
                var marker = markers[i];
                var intersection = indexedIntersections[i][0];
                if (marker.TrackMarkerTypeTag == TrackMarkerTypeTags.StartLine)
                {
                    startIntersection = intersection;
                }
                else if (marker.TrackMarkerTypeTag == TrackMarkerTypeTags.FinishLine)
                {
                    finishIntersection = intersection;
                }
            }

            return (startIntersection, finishIntersection);
        }

        /// <summary>
        /// Rotates the segments so that the crossed segment comes first, then the later segments,
        /// then the earlier ones. When the crossing lies inside a segment, that segment is split:
        /// its points from the crossing onward replace the first entry, and its earlier points are
        /// appended last, both keeping the name and tag. With A, B, C crossed in B at point 2, the
        /// result is B[2..], C, A, B[0..1].
        /// </summary>
        private List<ITrackSegment> GetSegmentsForCircutTrack(ITrackDefinition trackDefinition, int intersectSegmentIndex, int intersectPointIndexInSegment)
        {
            var generatedTrackSegments = new List<ITrackSegment>();
            generatedTrackSegments.AddRange(trackDefinition.Segments.Skip(intersectSegmentIndex));
            generatedTrackSegments.AddRange(trackDefinition.Segments.Take(intersectSegmentIndex));
            if (intersectPointIndexInSegment > 0)
            {
                var splitSegment = trackDefinition.Segments[intersectSegmentIndex];
                var segment1Points = splitSegment.Points.Take(intersectPointIndexInSegment).ToList();
                var segment2Points = splitSegment.Points.Skip(intersectPointIndexInSegment).ToList();
                var segment2 = m_trackSegmentFactory(splitSegment.Name, splitSegment.TrackSegmentTypeTag, segment2Points);
                var segment1 = m_trackSegmentFactory(splitSegment.Name, splitSegment.TrackSegmentTypeTag, segment1Points);
                generatedTrackSegments[0] = segment2;
                generatedTrackSegments.Add(segment1);
            }

            return generatedTrackSegments;
        }

        private List<ITrackSegment> TrimSegmentsForPointToPointTrack(List<IGpsPoint> trackPath, List<int> segmentPointMaxIndexes, ITrackDefinition trackDefinition, IIntersection startIntersection, IIntersection finishIntersection)
        {
            var startSegmentIndex = 0;
            var startPointsIndex = 0;
            var finishSegmentIndex = trackDefinition.Segments.Count - 1;
            var finishPointsIndex = trackDefinition.Segments[finishSegmentIndex].Points.Count - 1;
            if (startIntersection != null)
            {
                (startSegmentIndex, startPointsIndex) = GetIntersectionSegmentAndPointIndex(trackPath, segmentPointMaxIndexes, startIntersection);
            }

            if (finishIntersection != null)
            {
                (finishSegmentIndex, finishPointsIndex) = GetIntersectionSegmentAndPointIndex(trackPath, segmentPointMaxIndexes, finishIntersection);
            }

            // count is an exclusive bound for Take: the finish segment is included only when the
            // finish lies past its first point; otherwise the segment before it ends the track.
            var count = finishSegmentIndex;
            if (finishPointsIndex > 0)
            {
                count += 1;
            }

            var newTrackSegments = trackDefinition.Segments.Take(count).Skip(startSegmentIndex).ToList();
            newTrackSegments[0] = TrimFromStart(startPointsIndex, newTrackSegments[0]);
            // When start and finish share a segment, that segment has already been cut by
            // startPointsIndex, so the finish index moves back by the same amount. Start (1, 2)
            // and finish (1, 5) keep only segment 1, drop its first 2 points and then take 3,
            // which leaves original points 2 to 4.
            var finishIndexInLastSegment = startSegmentIndex == finishSegmentIndex ? finishPointsIndex - startPointsIndex : finishPointsIndex;
            newTrackSegments[newTrackSegments.Count - 1] = TrimTillEnd(finishIndexInLastSegment, newTrackSegments[newTrackSegments.Count - 1]);
            return newTrackSegments;
        }

        /// <summary>
        /// At index 0 the segment is returned unchanged; otherwise a new segment with the same name
        /// and tag begins at the given point.
        /// </summary>
        private ITrackSegment TrimFromStart(int pointIndexInSegment, ITrackSegment segment)
        {
            if (pointIndexInSegment > 0)
            {
                var points = segment.Points.Skip(pointIndexInSegment).ToList();
                return m_trackSegmentFactory(segment.Name, segment.TrackSegmentTypeTag, points);
            }

            return segment;
        }

        /// <summary>
        /// Keeps the points before the given index and drops the point at it. Index 0 returns the
        /// whole segment, which is how a finish at the first point of a segment keeps the segment
        /// before it intact.
        /// </summary>
        private ITrackSegment TrimTillEnd(int pointIndexInSegment, ITrackSegment segment)
        {
            if (pointIndexInSegment > 0)
            {
                var points = segment.Points.Take(pointIndexInSegment).ToList();
                return m_trackSegmentFactory(segment.Name, segment.TrackSegmentTypeTag, points);
            }

            return segment;
        }
    }
}
