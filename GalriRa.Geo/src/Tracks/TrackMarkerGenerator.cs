/*
 * Derives default timing lines from the first and last recorded points of a track. TryGenerate
 * picks the line types by track type. For each line it asks the intersection line calculator for a
 * line through the point at the point's heading, and the line's two ends become the marker's Left
 * and Right. When nothing can be built it reports failure with an empty list rather than throwing.
 */
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Extensions;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.Geo.Tracks
{
   public class TrackMarkerGenerator : ITrackMarkerGenerator
   {
      private readonly TrackMarkerFactory m_trackMarkerFactory;
      private readonly IGpsIntersectionLineCalculator m_gpsIntersectionLineCalculator;
      private readonly ILogger m_logger;

      public TrackMarkerGenerator(
         IGpsIntersectionLineCalculator gpsIntersectionLineCalculator,
         TrackMarkerFactory trackMarkerFactory,
         ILogger logger)
      {
         m_trackMarkerFactory = trackMarkerFactory.ThrowIfNull(nameof(trackMarkerFactory));
         m_gpsIntersectionLineCalculator = gpsIntersectionLineCalculator.ThrowIfNull(nameof(gpsIntersectionLineCalculator));
         m_logger = logger.ThrowIfNull(nameof(logger));
      }

      public (bool successful, IReadOnlyList<ITrackMarker> markers) TryGenerate(
         IReadOnlyList<ITrackSegment> trackSegments,
         TrackTypeTag trackTypeTag)
      {
         trackSegments.ThrowIfNull(nameof(trackSegments));

         var markers = new List<ITrackMarker>();
         var success = false;

         // Skips segments whose Points is null or empty, so leading empty segments do not block
         // finding a start.
         var firstTrackPoint = trackSegments.FirstOrDefault(s => s.Points?.Any() == true)?.Points.FirstOrDefault();
         if (firstTrackPoint != null)
         {
            if (trackTypeTag.IsPointToPointTrack())
            {
               // This cannot be null here, because a segment with points exists once
               // firstTrackPoint was found. With a single point in the whole track, the start and
               // finish markers sit on the same line.
               var lastTrackPoint = trackSegments.LastOrDefault(s => s.Points?.Any() == true)?.Points.LastOrDefault();

               var startMarker = CreateTrackMarkerFromTrackPoint(firstTrackPoint, TrackMarkerTypeTags.StartLine);
               var finishMarker = CreateTrackMarkerFromTrackPoint(lastTrackPoint, TrackMarkerTypeTags.FinishLine);

               markers.Add(startMarker);
               markers.Add(finishMarker);
               success = true;
            }
            else if (trackTypeTag == TrackTypeTags.Circuit)
            {
               var startFinishMarker = CreateTrackMarkerFromTrackPoint(firstTrackPoint, TrackMarkerTypeTags.StartFinishLine);
               markers.Add(startFinishMarker);
               success = true;
            }
         }
         else
         {
            m_logger.Log(LogSeverity.Warning, "Track marker generation failed: no start point found because no segments contain points.");
         }

         return (success, markers);
      }

      private ITrackMarker CreateTrackMarkerFromTrackPoint(ITrackPoint trackPoint, TrackMarkerTypeTag trackMarkerType)
      {
         var (intersectionLeft, intersectionRight) = m_gpsIntersectionLineCalculator.CalculateIntersectionLine(trackPoint.GpsPoint, trackPoint.Heading);
         return m_trackMarkerFactory(trackMarkerType, intersectionLeft, intersectionRight);
      }
   }
}
