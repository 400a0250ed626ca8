/*
 * Holds a fixed description of a track: its type tag, direction, length, bounding and center
 * points, markers and segments, all set once in the constructor. Construction checks that the mix
 * of markers fits the track type, so every instance has passed that check, including the ones
 * Clone makes. Equality and hashing cover every property, and markers and segments are compared in
 * order. Clone rebuilds each point, marker and segment through its own Clone and passes the copies
 * back through the same constructor.
 */
using GalriRa.Geo.Extensions;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;


namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// Contains track definition data 
    /// </summary>
    public class TrackDefinition : ITrackDefinition
    {
        public TrackDefinition(
            TrackTypeTag trackTypeTag,
            TrackDirection trackDirection,
            double length,
            IGpsPoint minimumPoint,
            IGpsPoint maximumPoint,
            IGpsPoint centerPoint,
            IReadOnlyList<ITrackMarker> markers,
            IReadOnlyList<ITrackSegment> segments)
        {
            TrackTypeTag = trackTypeTag;
            TrackDirection = trackDirection;
            Length = length;
            // The three points, the markers and the segments go through ThrowIfNull, while the
            // type tag, direction and length are stored as given, with no range check on the
            // length.
            MinimumPoint = minimumPoint.ThrowIfNull(nameof(minimumPoint));
            MaximumPoint = maximumPoint.ThrowIfNull(nameof(maximumPoint));
            CenterPoint = centerPoint.ThrowIfNull(nameof(centerPoint));
            Markers = markers.ThrowIfNull(nameof(markers));
            Segments = segments.ThrowIfNull(nameof(segments));

            // Marker validation comes after every property is assigned and reads only the marker
            // type tags, so marker positions are never checked against the segments here.
            ThrowIfMarkersInvalid(markers, trackTypeTag);
        }

        /// <inheritdoc/>
        public TrackTypeTag TrackTypeTag { get; }

        /// <inheritdoc/>
        public TrackDirection TrackDirection { get; }

        /// <inheritdoc/>
        public double Length { get; }

        /// <inheritdoc/>
        public IGpsPoint MinimumPoint { get; }

        /// <inheritdoc/>
        public IGpsPoint MaximumPoint { get; }

        /// <inheritdoc/>
        public IGpsPoint CenterPoint { get; }

        /// <inheritdoc/>
        public IReadOnlyList<ITrackMarker> Markers { get; }

        /// <inheritdoc/>
        public IReadOnlyList<ITrackSegment> Segments { get; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
             => obj is ITrackDefinition other
                && TrackTypeTag == other.TrackTypeTag
                && TrackDirection == other.TrackDirection
                && Length == other.Length
                && object.Equals(MinimumPoint, other.MinimumPoint)
                && object.Equals(MaximumPoint, other.MaximumPoint)
                && object.Equals(CenterPoint, other.CenterPoint)
                && Markers.SequenceEqual(other.Markers)
                && Segments.SequenceEqual(other.Segments);

        /// <inheritdoc/>
        public bool Equals(TrackDefinition other)
            => Equals(other as object);

        /// <inheritdoc/>
        public bool Equals(ITrackDefinition other)
            => Equals(other as object);

        /// <inheritdoc/>
        public override int GetHashCode()
            => TrackTypeTag.GetHashCode()
            ^ TrackDirection.GetHashCode()
            ^ Length.GetHashCode()
            ^ MinimumPoint.GetHashCode()
            ^ MaximumPoint.GetHashCode()
            ^ CenterPoint.GetHashCode()
            ^ Markers.Aggregate(17, (h, m) => unchecked(h * 31 + (m?.GetHashCode() ?? 0)))
            ^ Segments.Aggregate(17, (h, s) => unchecked(h * 31 + (s?.GetHashCode() ?? 0)));

        /// <inheritdoc/>
        public ITrackDefinition Clone()
        {
            // Markers and segments are copied one element at a time through their own Clone into
            // new lists, so the copy's lists are separate from this instance's.
            var clonedMarkers = new List<ITrackMarker>(Markers.Select(m => m.Clone()).ToList());
            var clonedSegments = new List<ITrackSegment>(Segments.Select(s => s.Clone()).ToList());

            // Building the copy through the constructor runs the null and marker checks again, and
            // the type tag, direction and length are passed across as they are.
            return new TrackDefinition(
                TrackTypeTag,
                TrackDirection,
                Length,
                MinimumPoint.Clone(),
                MaximumPoint.Clone(),
                CenterPoint.Clone(),
                clonedMarkers,
                clonedSegments);
        }

        /// <summary>
        /// Counts start, finish and start/finish markers and throws NotSupportedException when the
        /// counts don't fit the track type; any other marker tag is ignored. Point-to-point types
        /// need exactly one start, one finish and no start/finish marker. Every other type is held
        /// to the circuit rule of exactly one start/finish marker and no separate start or finish.
        /// For example, a point-to-point list of start, start, finish gives startLines 2 and
        /// throws, while a circuit with one start/finish marker plus any number of other tags
        /// passes.
        /// </summary>
        private static void ThrowIfMarkersInvalid(IReadOnlyList<ITrackMarker> markers, TrackTypeTag trackType)
        {
            var startLines = 0;
            var finishLines = 0;
            var startFinishLines = 0;
            foreach (var marker in markers)
            {
                if (marker.TrackMarkerTypeTag == TrackMarkerTypeTags.StartLine)
                {
                    startLines++;
                }
                else if (marker.TrackMarkerTypeTag == TrackMarkerTypeTags.FinishLine)
                {
                    finishLines++;
                }
                else if (marker.TrackMarkerTypeTag == TrackMarkerTypeTags.StartFinishLine)
                {
                    startFinishLines++;
                }
            }

            if (trackType.IsPointToPointTrack())
            {
                if (startLines != 1 || finishLines != 1 || startFinishLines != 0)
                {
                    throw new NotSupportedException($"An {nameof(TrackTypeTags.Autocross)} or {nameof(TrackTypeTags.Rally)} {nameof(TrackDefinition)} must only have 1 start and 1 finish marker.");
                }
            }
            else if (startLines != 0 || finishLines != 0 || startFinishLines != 1)
            {
                throw new NotSupportedException($"A {nameof(TrackTypeTags.Circuit)} {nameof(TrackDefinition)} must only have 1 start/finish marker.");
            }
        }
    }
}
