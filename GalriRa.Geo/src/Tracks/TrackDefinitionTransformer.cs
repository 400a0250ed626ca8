/*
 * Builds new track definitions from an existing one. Truncate cuts a point-to-point track down to
 * a start and finish point, and Rotate moves the start of a circuit to another point. Both
 * validate indices through GetSegments, then copy the chosen range with TruncateSegments, which
 * rebuilds each segment and point through the injected factories and shifts every Distance by one
 * common offset. The result goes to CreateTrackDefinition, which recomputes total distance and
 * bounding points or returns the input object itself when neither segments nor markers changed.
 * The input definition is only read, never altered.
 */
using System;
using System.Collections.Generic;
using GalriRa.Geo.Extensions;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.Geo.Tracks
{
   public class TrackDefinitionTransformer : ITrackDefinitionTransformer
   {
      private readonly IDistanceCalculator m_distanceCalculator;
      private readonly ITrackDistanceCalculator m_trackDistanceCalculator;
      private readonly TrackSegmentFactory m_trackSegmentFactory;
      private readonly TrackPointFactory m_trackPointFactory;
      private readonly TrackDefinitionFactory m_trackDefinitionFactory;

      public TrackDefinitionTransformer(
         IDistanceCalculator distanceCalculator,
         ITrackDistanceCalculator trackDistanceCalculator,
         TrackSegmentFactory trackSegmentFactory,
         TrackPointFactory trackPointFactory,
         TrackDefinitionFactory trackDefinitionFactory)
      {
         m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
         m_trackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
         m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
         m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
         m_trackDefinitionFactory = trackDefinitionFactory.ThrowIfNull(nameof(trackDefinitionFactory));
      }

      /// <summary>
      /// Keeps the points from (segmentIndex, pointIndex) through (finishSegmentIndex,
      /// finishPointIndex), both inclusive, and rebases distances so the new start point reads 0.
      /// The finish must not come before the start. When newMarkers is given it replaces the
      /// track's markers; otherwise the old markers are kept.
      /// </summary>
      public ITrackDefinition Truncate(
         ITrackDefinition trackDefinition,
         int segmentIndex,
         int pointIndex,
         int finishSegmentIndex,
         int finishPointIndex,
         IReadOnlyList<ITrackMarker>? newMarkers = null)
      {
         trackDefinition.ThrowIfNull(nameof(trackDefinition));
         // The expected tag is the track's own tag, so the tag check in GetSegments always passes
         // here and only its index checks matter; the point-to-point check is made just below
         // instead.
         var expectedTagType = trackDefinition.TrackTypeTag;
         if (!expectedTagType.IsPointToPointTrack())
         {
            throw new ArgumentException($"Must be a {TrackTypeTags.Autocross} or {TrackTypeTags.Rally} track.", nameof(trackDefinition));
         }

         var segments = GetSegments(trackDefinition, segmentIndex, pointIndex, expectedTagType);
         var lastSegmentIndex = segments.Count - 1;
         if ((finishSegmentIndex < segmentIndex) || (finishSegmentIndex > lastSegmentIndex))
         {
            throw new ArgumentOutOfRangeException(nameof(finishSegmentIndex));
         }

         var lastPointIndex = segments[finishSegmentIndex].Points.Count - 1;
         if ((finishPointIndex < 0) ||
             (finishPointIndex > lastPointIndex) ||
             ((finishSegmentIndex == segmentIndex) && (finishPointIndex < pointIndex)))
         {
            throw new ArgumentOutOfRangeException(nameof(finishPointIndex));
         }

         List<ITrackSegment>? newSegments = null;
         // Selecting the whole track leaves newSegments null so the existing segment list is
         // reused, and with no new markers the original definition is returned as is.
         if ((segmentIndex != 0) || (pointIndex != 0) || (finishSegmentIndex != lastSegmentIndex) || (finishPointIndex != lastPointIndex))
         {
            newSegments = new List<ITrackSegment>(finishSegmentIndex - segmentIndex + 1);
            // The finish is passed as finishPointIndex + 1 because TruncateSegments takes an
            // exclusive end, and a base of 0 makes the start point's Distance 0. Example: a start
            // point at distance 150 with later points at 180 and 240 gives distances 0, 30 and 90.
            TruncateSegments(segments, segmentIndex, pointIndex, finishSegmentIndex, finishPointIndex + 1, 0.0, newSegments);
         }

         return CreateTrackDefinition(trackDefinition, newSegments, newMarkers);
      }

      /// <summary>
      /// Makes a circuit start at (segmentIndex, pointIndex). The points from there to the end come
      /// first, followed by the points from the original start up to but excluding the new start
      /// point, with distances continuing across the wrap.
      /// </summary>
      public ITrackDefinition Rotate(
         ITrackDefinition trackDefinition,
         int segmentIndex,
         int pointIndex,
         IReadOnlyList<ITrackMarker>? newMarkers = null)
      {
         var segments = GetSegments(trackDefinition, segmentIndex, pointIndex, TrackTypeTags.Circuit);
         List<ITrackSegment>? newSegments = null;

         if ((segmentIndex != 0) || (pointIndex != 0))
         {
            // There is one extra slot because the segment holding the new start is split into a
            // tail at the front and a head at the back; when pointIndex is 0 the head would be
            // empty and is not added.
            newSegments = new List<ITrackSegment>(segments.Count + 1);
            var lastSegmentIndex = segments.Count - 1;
            var endPointIndex = segments[lastSegmentIndex].Points.Count;
            // endPointIndex equals the last segment's point count, so this copy runs through the
            // final point of the track.
            TruncateSegments(segments, segmentIndex, pointIndex, lastSegmentIndex, endPointIndex, 0.0, newSegments);

            var lastPoint = Last(Last(newSegments).Points);

            var distanceBetweenEndAndStartPoint = m_distanceCalculator.CalculateDistance(lastPoint.GpsPoint, segments[0].Points[0].GpsPoint);
            // The closing gap from the old last point back to the old first point is added so
            // distances keep increasing. Example: new start at 400, old end at 1000, gap 20: the
            // old end becomes 600 and an old first point at distance 0 becomes 620.
            var newSegments_continuationBaseDistance = lastPoint.Distance + distanceBetweenEndAndStartPoint;
            // The end (segmentIndex, pointIndex) is exclusive here, so the new start point is not
            // repeated at the end of the rotated track.
            TruncateSegments(segments, 0, 0, segmentIndex, pointIndex, newSegments_continuationBaseDistance, newSegments);
         }

         return CreateTrackDefinition(trackDefinition, newSegments, newMarkers);
      }

      /// <summary>
      /// Shared precondition check for a non-null definition, an exact tag match, and a start index
      /// pair that names an existing point. It returns the definition's own segment list, not a
      /// copy.
      /// </summary>
      private static IReadOnlyList<ITrackSegment> GetSegments(
         ITrackDefinition trackDefinition,
         int segmentIndex,
         int pointIndex,
         TrackTypeTag expectedTagType)
      {
         trackDefinition.ThrowIfNull(nameof(trackDefinition));
         if (trackDefinition.TrackTypeTag != expectedTagType)
         {
            throw new ArgumentException($"Must be a {expectedTagType} track.", nameof(trackDefinition));
         }

         var segments = trackDefinition.Segments;
         if ((segmentIndex < 0) || (segmentIndex >= segments.Count))
         {
            throw new ArgumentOutOfRangeException(nameof(segmentIndex));
         }
         if ((pointIndex < 0) || (pointIndex >= segments[segmentIndex].Points.Count))
         {
            throw new ArgumentOutOfRangeException(nameof(pointIndex));
         }

         return segments;
      }

      private void TruncateSegments(
         IReadOnlyList<ITrackSegment> segments,
         int segmentIndex,
         int pointIndex,
         int endSegmentIndex,
         int endPointIndex,
         double baseDistance,
         List<ITrackSegment> newSegments)
      {
         bool singleSegment = segmentIndex == endSegmentIndex;
         var segment = segments[segmentIndex];
         var points = segment.Points;
         var point = points[pointIndex];
         // Subtracting the start point's Distance makes that point land exactly on baseDistance;
         // the same offset then applies to every later point in the range.
         baseDistance -= point.Distance;

         // When start and end share a segment, the first segment runs from pointIndex to the
         // exclusive end; otherwise it runs to the segment's last point.
         newSegments.Add(TruncateSegment(segment, pointIndex, (singleSegment) ? endPointIndex : points.Count, baseDistance));
         if (!singleSegment)
         {
            for (var intermediateSegmentIndex = segmentIndex + 1; intermediateSegmentIndex < endSegmentIndex; intermediateSegmentIndex++)
            {
               var intermediateSegment = segments[intermediateSegmentIndex];
               newSegments.Add(TruncateSegment(intermediateSegment, 0, intermediateSegment.Points.Count, baseDistance));
            }

            // An exclusive end of 0 would give an empty final segment, so none is added.
            if (endPointIndex != 0)
            {
               newSegments.Add(TruncateSegment(segments[endSegmentIndex], 0, endPointIndex, baseDistance));
            }
         }
      }

      private ITrackSegment TruncateSegment(ITrackSegment segment, int pointIndex, int endPointIndex, double baseDistance)
      {
         return m_trackSegmentFactory(segment.Name, segment.TrackSegmentTypeTag, TruncateSegment(segment.Points, pointIndex, endPointIndex, baseDistance));
      }

      /// <summary>
      /// Copies points in the range [pointIndex, endPointIndex), keeping GPS point, heading and
      /// satellite count and shifting Distance by baseDistance.
      /// </summary>
      private IReadOnlyList<ITrackPoint> TruncateSegment(IReadOnlyList<ITrackPoint> points, int pointIndex, int endPointIndex, double baseDistance)
      {
         var newPoints = new List<ITrackPoint>(endPointIndex - pointIndex);
         for (var currentPointIndex = pointIndex; currentPointIndex < endPointIndex; currentPointIndex++)
         {
            var point = points[currentPointIndex];
            newPoints.Add(m_trackPointFactory(point.GpsPoint, point.Heading, point.Distance + baseDistance, point.NumberOfSatellites));
         }
         return newPoints;
      }

      private ITrackDefinition CreateTrackDefinition(
         ITrackDefinition trackDefinition,
         IReadOnlyList<ITrackSegment>? newSegments,
         IReadOnlyList<ITrackMarker>? newMarkers)
      {
         var existingSegments = trackDefinition.Segments;
         var existingMarkers = trackDefinition.Markers;
         // A null list means unchanged, for segments and markers alike.
         if (newSegments == null)
         {
            newSegments = existingSegments;
         }
         if (newMarkers == null)
         {
            newMarkers = existingMarkers;
         }

         var result = trackDefinition;
         // Only identical references count as unchanged, so an equal but different list still
         // builds a new definition.
         if (!ReferenceEquals(newSegments, existingSegments) || !ReferenceEquals(newMarkers, existingMarkers))
         {
            // Total distance is read from the last point, which depends on distances being
            // cumulative and the final segment holding points. Type tag and direction are copied
            // from the source.
            var totalDistance = Last(Last(newSegments).Points).Distance;
            var (min, max, center) = m_trackDistanceCalculator.CalculateMinMaxAndCenterPoints(newSegments);
            result = m_trackDefinitionFactory(
               trackDefinition.TrackTypeTag,
               trackDefinition.TrackDirection,
               totalDistance,
               min,
               max,
               center,
               newMarkers,
               newSegments);
         }
         return result;
      }

      /// <summary>
      /// There is no guard for an empty list.
      /// </summary>
      private static T Last<T>(IReadOnlyList<T> list) => list[list.Count - 1];
   }
}
