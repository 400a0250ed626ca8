/*
 * An immutable sample along a track, with value equality and cloning. It holds the position, a
 * heading, the cumulative distance from the track start as set by the track calculators, and an
 * optional satellite count.
 */
using System;
using GalriRa.Geo.Geodetics;
using Qualefen.Extensions;

namespace GalriRa.Geo.Tracks
{
   public class TrackPoint : ITrackPoint, IEquatable<TrackPoint>
   {
      public TrackPoint(
         IGpsPoint gpsPoint,
         double heading,
         double distance,
         byte? numberOfSatellites)
      {
         GpsPoint = gpsPoint.ThrowIfNull(nameof(gpsPoint));
         Heading = heading;
         Distance = distance;
         NumberOfSatellites = numberOfSatellites;
      }

      public IGpsPoint GpsPoint { get; }

      public double Heading { get; }

      public double Distance { get; }

      public byte? NumberOfSatellites { get; }

      public override bool Equals(object obj)
      {
         var pointObject = obj as ITrackPoint;
         // Headings and distances must match exactly under ==, and a null satellite count equals
         // only another null.
         return (pointObject != null) &&
                object.Equals(GpsPoint, pointObject.GpsPoint) &&
                (Heading == pointObject.Heading) &&
                (Distance == pointObject.Distance) &&
                ((int?)NumberOfSatellites == (int?)pointObject.NumberOfSatellites);
      }

      public bool Equals(TrackPoint other) => Equals((object)other);

      public bool Equals(ITrackPoint other) => Equals((object)other);

      public override int GetHashCode() => GpsPoint.GetHashCode() ^ Heading.GetHashCode() ^ Distance.GetHashCode() ^ NumberOfSatellites.GetHashCode();

      /// <summary>
      /// Keeps heading, distance and satellite count, and uses the GPS point's own Clone.
      /// </summary>
      public ITrackPoint Clone() => new TrackPoint(this.GpsPoint.Clone(), this.Heading, this.Distance, this.NumberOfSatellites);
   }
}
