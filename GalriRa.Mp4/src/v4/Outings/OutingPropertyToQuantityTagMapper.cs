/*
 * Maps a small fixed set of outing property names to quantity tags and reports a miss as
 * QuantityTags.None with false.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Outings
{
    /// <inheritdoc/>
    public class OutingPropertyToQuantityTagMapper : IOutingPropertyToQuantityTagMapper
    {
        /// <summary>
        /// The default comparer matches keys exactly and case-sensitively, so "total distance" is
        /// not found.
        /// </summary>
        private static readonly Dictionary<string, QuantityTag> s_map =
            new() { { "Total Distance", QuantityTags.Length }, { "FastestLapTimeStamp", QuantityTags.Time } };

        /// <inheritdoc/>
        public bool TryGetQuantityTag(string key, out QuantityTag quantityTag)
        {
            // Whitespace-only and empty keys throw ArgumentNullException as well, not only null.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (s_map.TryGetValue(key, out quantityTag))
            {
                return true;
            }

            quantityTag = QuantityTags.None;
            return false;
        }
    }
}
