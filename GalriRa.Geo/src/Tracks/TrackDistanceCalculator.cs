/*
 * Computes the latitude and longitude bounds of a track's points and the midpoint of those bounds;
 * one method also rebuilds the segments with cumulative distances. All three public methods run
 * the same min/max fold and pass the results to the radians point factory. They differ in input
 * shape and in whether new segments and points are produced. The transformer in this document
 * calls the segment overload after cutting or rotating a track, where distances are already set
 * and only the bounds need refreshing.
 */
using System;
using System.Collections.Generic;
using GalriRa.Geo.Geodetics;
using Qualefen.Extensions;

namespace GalriRa.Geo.Tracks
{
   public class TrackDistanceCalculator : ITrackDistanceCalculator
   {
      private readonly TrackSegmentFactory m_trackSegmentFactory;
      private readonly TrackPointFactory m_trackPointFactory;
      private readonly IDistanceCalculator m_distanceCalculator;
      private readonly GpsPointRadiansFactory m_gpsPointRadiansFactory;

      public TrackDistanceCalculator(
         TrackSegmentFactory trackSegmentFactory,
         TrackPointFactory trackPointFactory,
         IDistanceCalculator distanceCalculator,
         GpsPointRadiansFactory gpsPointRadiansFactory)
      {
         m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
         m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
         m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
         m_gpsPointRadiansFactory = gpsPointRadiansFactory.ThrowIfNull(nameof(gpsPointRadiansFactory));
      }

      /// <summary>
      /// Walks every point in order, cloning each GPS point and giving the new track point the
      /// running distance from the first point, while segment names and type tags are kept. The
      /// returned length equals the last point's distance.
      /// </summary>
      public (double length, IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint, IReadOnlyList<ITrackSegment> adjustedSegments) CalculateDistanceMinMaxAndCenterPoints(IReadOnlyList<ITrackSegment> trackSegments)
      {
         trackSegments.ThrowIfNull(nameof(trackSegments));

         // Starting each bound at the opposite extreme makes the first point set all four bounds.
         var minLatitude = double.MaxValue;
         var maxLatitude = double.MinValue;
         var minLongitude = double.MaxValue;
         var maxLongitude = double.MinValue;
         var newTrackSegments = new List<ITrackSegment>();
         // previousPoint is not reset per segment, so the distance runs on across segment
         // boundaries and only the very first point gets 0. Example: gaps of 10 and 15 give
         // distances 0, 10 and 25.
         IGpsPoint? previousPoint = null;
         var totalDistance = 0.0;
         foreach (var trackSegment in trackSegments)
         {
            // An empty segment yields an empty rebuilt segment rather than being dropped.
            var newPoints = new List<ITrackPoint>(trackSegment.Points.Count);
            foreach (var trackPoint in trackSegment.Points)
            {
               var recordedPointGps = trackPoint.GpsPoint.Clone();

               if (previousPoint != null)
               {
                  totalDistance += m_distanceCalculator.CalculateDistance(previousPoint, recordedPointGps);
               }

               var newTrackPoint = m_trackPointFactory(
                  recordedPointGps,
                  trackPoint.Heading,
                  totalDistance,
                  trackPoint.NumberOfSatellites);

               newPoints.Add(newTrackPoint);

               minLatitude = Math.Min(minLatitude, recordedPointGps.Latitude);
               maxLatitude = Math.Max(maxLatitude, recordedPointGps.Latitude);
               minLongitude = Math.Min(minLongitude, recordedPointGps.Longitude);
               maxLongitude = Math.Max(maxLongitude, recordedPointGps.Longitude);

               previousPoint = recordedPointGps;
            }
            var newTrackSegment = m_trackSegmentFactory(trackSegment.Name, trackSegment.TrackSegmentTypeTag, newPoints);
            newTrackSegments.Add(newTrackSegment);
         }

         // The center is the plain average of min and max on each axis. With no points the bounds
         // stay at double.MaxValue and double.MinValue, and the center works out to 0 on both axes
         // because those two values cancel.
         var minimumTuple = m_gpsPointRadiansFactory(minLatitude, minLongitude);
         var maximumTuple = m_gpsPointRadiansFactory(maxLatitude, maxLongitude);
         var centerTuple = m_gpsPointRadiansFactory((minLatitude + maxLatitude) / 2, (minLongitude + maxLongitude) / 2);

         return (totalDistance, minimumTuple, maximumTuple, centerTuple, newTrackSegments);
      }

      /// <summary>
      /// Gives the same bounds as above, but reads the points in place and builds no new segments
      /// or distances.
      /// </summary>
      public (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(IReadOnlyList<ITrackSegment> trackSegments)
      {
         trackSegments.ThrowIfNull(nameof(trackSegments));

         var minLatitude = double.MaxValue;
         var maxLatitude = double.MinValue;
         var minLongitude = double.MaxValue;
         var maxLongitude = double.MinValue;
         foreach (var trackSegment in trackSegments)
         {
            foreach (var trackPoint in trackSegment.Points)
            {
               var gpsPoint = trackPoint.GpsPoint;

               minLatitude = Math.Min(minLatitude, gpsPoint.Latitude);
               maxLatitude = Math.Max(maxLatitude, gpsPoint.Latitude);
               minLongitude = Math.Min(minLongitude, gpsPoint.Longitude);
               maxLongitude = Math.Max(maxLongitude, gpsPoint.Longitude);
            }
         }
         var minimumTuple = m_gpsPointRadiansFactory(minLatitude, minLongitude);
         var maximumTuple = m_gpsPointRadiansFactory(maxLatitude, maxLongitude);
         var centerTuple = m_gpsPointRadiansFactory((minLatitude + maxLatitude) / 2, (minLongitude + maxLongitude) / 2);
         return (minimumTuple, maximumTuple, centerTuple);
      }

      /// <summary>
      /// This flat-sequence variant walks the enumerable once.
      /// </summary>
      public (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(IEnumerable<IGpsPoint> gpsPoints)
      {
         gpsPoints.ThrowIfNull(nameof(gpsPoints));

         var minLatitude = double.MaxValue;
         var maxLatitude = double.MinValue;
         var minLongitude = double.MaxValue;
         var maxLongitude = double.MinValue;
         foreach (var gpsPoint in gpsPoints)
         {
            minLatitude = Math.Min(minLatitude, gpsPoint.Latitude);
            maxLatitude = Math.Max(maxLatitude, gpsPoint.Latitude);
            minLongitude = Math.Min(minLongitude, gpsPoint.Longitude);
            maxLongitude = Math.Max(maxLongitude, gpsPoint.Longitude);
         }
         var minimumTuple = m_gpsPointRadiansFactory(minLatitude, minLongitude);
         var maximumTuple = m_gpsPointRadiansFactory(maxLatitude, maxLongitude);
         var centerTuple = m_gpsPointRadiansFactory((minLatitude + maxLatitude) / 2, (minLongitude + maxLongitude) / 2);
         return (minimumTuple, maximumTuple, centerTuple);
      }
   }
}
