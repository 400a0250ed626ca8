/*
 * An immutable marker line across the track, given by a type tag and two GPS end points, with
 * value equality and cloning.
 */
using System;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.Geo.Tracks
{
   public class TrackMarker : ITrackMarker, IEquatable<TrackMarker>
   {
      public TrackMarker(
         TrackMarkerTypeTag typeTag,
         IGpsPoint left,
         IGpsPoint right)
      {
         Left = left ?? throw new ArgumentNullException(nameof(left));
         Right = right ?? throw new ArgumentNullException(nameof(right));
         TrackMarkerTypeTag = typeTag;
      }

      public TrackMarkerTypeTag TrackMarkerTypeTag { get; }

      public IGpsPoint Left { get; }

      public IGpsPoint Right { get; }

      /// <summary>
      /// Left and Right are compared by value, with the points' own Equals.
      /// </summary>
      public override bool Equals(object obj)
      {
         // Any ITrackMarker may compare equal, not only a TrackMarker. The type tag must match,
         // and both points are compared with object.Equals.
         var markerObject = obj as ITrackMarker;
         return (markerObject != null) &&
            (TrackMarkerTypeTag == markerObject.TrackMarkerTypeTag) &&
            object.Equals(Left, markerObject.Left) &&
            object.Equals(Right, markerObject.Right);
      }

      public bool Equals(TrackMarker other) => Equals((object)other);

      public bool Equals(ITrackMarker other) => Equals((object)other);

      /// <summary>
      /// The constructor forbids null points, so no null check is needed here; with XOR, swapping
      /// Left and Right gives the same hash, which Equals still tells apart.
      /// </summary>
      public override int GetHashCode() => TrackMarkerTypeTag.GetHashCode() ^ Left.GetHashCode() ^ Right.GetHashCode();

      /// <summary>
      /// Builds a new marker from the results of the end points' own Clone.
      /// </summary>
      public ITrackMarker Clone() => new TrackMarker(TrackMarkerTypeTag, Left.Clone(), Right.Clone());
   }
}
