using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
   /// <summary>
   /// Works out whether a recorded path runs clockwise by summing cross products of consecutive
   /// positions relative to the first point.
   /// </summary>
   public class TrackDirectionCalculator : ITrackDirectionCalculator
   {
      private readonly OriginPointFactory m_originPointFactory;
      private readonly IWGS84Calculator m_wGS84Calculator;

      public TrackDirectionCalculator(
         OriginPointFactory originPointFactory,
         IWGS84Calculator wGS84Calculator)
      {
         m_originPointFactory = originPointFactory ?? throw new ArgumentNullException(nameof(originPointFactory));
         m_wGS84Calculator = wGS84Calculator ?? throw new ArgumentNullException(nameof(wGS84Calculator));
      }

      public TrackDirection Calculate(IEnumerable<IGpsPoint> points)
      {
         if (points == null)
         {
            throw new ArgumentNullException(nameof(points));
         }

         var trackDirection = TrackDirection.None;
         // An empty sequence returns None; a single point returns Anticlockwise because
         // the sum stays 0.
         var firstPoint = points.FirstOrDefault();
         if (firstPoint != null)
         {
            double sum = 0;

            var originPoint = m_originPointFactory(firstPoint);
            // Starting at the origin makes the first term zero, so the first point is the origin
            // of the summed fan.
            var lastData = (X: 0.0, Y: 0.0);

            foreach (var point in points.Skip(1))
            {
               var ecef = m_wGS84Calculator.CalculateEarthCenteredXYZ(point);

               var relativeX = originPoint.GetRelativeX(ecef.X, ecef.Y);
               var relativeY = originPoint.GetRelativeY(ecef.X, ecef.Y, ecef.Z);

               sum += ((lastData.X * relativeY) - (relativeX * lastData.Y));

               lastData = (X: relativeX, Y: relativeY);
            }

            // Relative X points east and Y north, so a positive sum is anticlockwise. A sum of
            // zero, from a degenerate or straight path, counts as anticlockwise.
            trackDirection = (sum >= 0) ? TrackDirection.Anticlockwise : TrackDirection.Clockwise;
         }

         return trackDirection;
      }
   }
}
