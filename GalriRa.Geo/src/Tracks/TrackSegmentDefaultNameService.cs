using System;
using System.Collections.Generic;
using System.Globalization;

using Qualefen.Extensions;
using Qualefen.TimeRegions;

namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// <see cref="ITrackSegmentDefaultNameService"/> for generating default
    /// names from current timeline segments.
    /// </summary>
    public class TrackSegmentDefaultNameService : ITrackSegmentDefaultNameService
    {
        /// <summary>
        /// Creates names for the given track <paramref name="segments"/> independent
        /// of their position number.
        /// </summary>
        /// <param name="segments">The current segments.</param>
        /// <returns>
        /// The derived names.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="segments"/> is <see langword="null"/>.
        /// </exception>
        public IEnumerable<string> CreateNames(IReadOnlyList<TimeRegionType> segments)
        {
            // This is an iterator method, so a null argument only throws once enumeration starts,
            // not when CreateNames is called.
            segments.ThrowIfNull(nameof(segments));

            int nextCorner = 1;
            // "#" marks a side with no corner. A straight before the first corner is labelled
            // "#-1".
            string nextStraightLabel = "#-1";

            for (int i = 0, end = segments.Count; i < end; i++)
            {
                // Region types that are neither corner nor straight yield null, so the output
                // stays aligned by index with the input.
                string name = null;

                TimeRegionType currentSegment = segments[i];
                switch (currentSegment)
                {
                    case TimeRegionType.CornerLeft:
                    case TimeRegionType.CornerRight:
                        name = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.TrackSegmentDefaultNameService_Corner, nextCorner);
                        // A straight after corner n is labelled "n-(n+1)". For example, straight,
                        // corner, straight, corner, straight gives "#-1", 1, "1-2", 2, "2-#".
                        // Consecutive straights share the same label.
                        nextStraightLabel = string.Format("{0}-{1}", nextCorner, nextCorner + 1);
                        nextCorner++;
                        break;
                    case TimeRegionType.Straight:
                        {
                            // The final straight has no following corner, so its second side is
                            // "#".
                            if (i == end - 1)
                            {
                                nextStraightLabel = string.Format("{0}-#", nextCorner - 1);
                            }

                            name = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.TrackSegmentDefaultNameService_Straight, nextStraightLabel);
                            break;
                        }
                }

                yield return name;
            }
        }
    }
}
