/*
 * Holds a track's name, creation time and bounding points, turning degree coordinate pairs into
 * GPS points through the injected factory.
 */
using System;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Gpx;
using GalriRa.Tags;
using Qualefen.Extensions;

namespace GalriRa.Geo.Tracks
{
   public class TrackMetadata : ITrackMetadata
   {
      public TrackMetadata(
         string name,
         DateTimeOffset creationTime,
         (double Latitude, double Longitude) minimumPoint,
         (double Latitude, double Longitude) maximumPoint,
         (double Latitude, double Longitude) centerPoint,
         GpsPointWithoutAltitudeFactory gpsPointFactory)
      {
         // The factory is checked first, so a null factory throws before the creation time is
         // examined; the name is not checked and may be null.
         gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));

         Name = name;
         // A default DateTimeOffset is rejected with a GPX parsing error, before any point is
         // built.
         if (creationTime == default)
         {
            throw new GpxParsingException("Creation time is invalid.");
         }

         CreationTime = creationTime;

         MinimumPoint = gpsPointFactory(minimumPoint.Latitude, UnitTags.Degree, minimumPoint.Longitude, UnitTags.Degree);
         MaximumPoint = gpsPointFactory(maximumPoint.Latitude, UnitTags.Degree, maximumPoint.Longitude, UnitTags.Degree);
         CenterPoint = gpsPointFactory(centerPoint.Latitude, UnitTags.Degree, centerPoint.Longitude, UnitTags.Degree);
      }

      public string Name { get; }

      public DateTimeOffset CreationTime { get; }

      public IGpsPoint MinimumPoint { get; }

      public IGpsPoint MaximumPoint { get; }

      public IGpsPoint CenterPoint { get; }
   }
}
