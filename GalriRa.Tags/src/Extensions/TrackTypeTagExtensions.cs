/*
 * Answers whether a track marker type may be used on a track type. It looks the track type up in a
 * fixed static map of allowed marker lists, then checks whether the marker is in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags.Extensions
{
    /// <summary>
    /// Defines extension methods for <see cref="GalriRa.Tags.Schema.TrackTypeTag"/>.
    /// </summary>
    public static class TrackTypeTagExtensions
    {
        /// <summary>
        /// Keys match by tag string, since TrackTypeTag equality and hashing use only its value.
        /// Autocross allows separate start and finish lines, and Circuit allows only a combined
        /// start-finish line.
        /// </summary>
        private static readonly Dictionary<GalriRa.Tags.Schema.TrackTypeTag, List<GalriRa.Tags.Schema.TrackMarkerTypeTag>> s_trackTypeMarkerMap =
            new Dictionary<GalriRa.Tags.Schema.TrackTypeTag, List<GalriRa.Tags.Schema.TrackMarkerTypeTag>>
            {
                [TrackTypeTags.Autocross] = new List<GalriRa.Tags.Schema.TrackMarkerTypeTag>()
                {
                    TrackMarkerTypeTags.StartLine,
                    TrackMarkerTypeTags.FinishLine,
                },
                [TrackTypeTags.Circuit] = new List<GalriRa.Tags.Schema.TrackMarkerTypeTag>()
                {
                    TrackMarkerTypeTags.StartFinishLine
                },
            };

        /// <summary>
        /// Gets a value indicating if the given track marker tag applies to the track type tag.
        /// </summary>
        public static bool IsMarkerValid(this GalriRa.Tags.Schema.TrackTypeTag trackType, GalriRa.Tags.Schema.TrackMarkerTypeTag trackMarkerType)
        {
            // A track type with no entry, including a default tag, throws instead of returning
            // false.
            if (!s_trackTypeMarkerMap.TryGetValue(trackType, out List<GalriRa.Tags.Schema.TrackMarkerTypeTag> validMarkers))
            {
                throw new NotImplementedException($"Marker configuration not implemented for track type, {trackType}.");
            }

            // Marker equality is by tag string, so Circuit with StartLine returns false.
            return validMarkers.Contains(trackMarkerType);
        }
    }
}
