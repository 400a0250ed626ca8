namespace GalriRa.AnalysisEngine.Extensions
{
    using System;
    using System.Collections.Generic;
    using Qualefen.TimeRegions;
    using GalriRa.Tags;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Provides extensions for <see cref="TrackSegmentTypeTags"/>.
    /// </summary>
    public static class TrackSegmentTypeExtensions
    {
        /// <summary>
        /// Translates a <see cref="TrackSegmentTypeTag"/> to an equivalent <see cref="TimeRegionType"/>.
        /// </summary>
        /// <returns><see cref="TimeRegionType"/> equivalent of <see cref="TrackSegmentTypeTags"/>.</returns>
        public static TimeRegionType ConvertToTimeRegionType(this TrackSegmentTypeTag trackSegmentType)
        {
            // Only the three mapped segment types convert; anything else throws instead of
            // returning a fallback.
            if (!m_timeRegionDictionary.TryGetValue(trackSegmentType, out var timeRegionType))
            {
                throw new InvalidOperationException($"{trackSegmentType} could not be converted to {typeof(TimeRegionType)}");
            }

            return timeRegionType;
        }

        /// <summary>
        /// Gets the known mapping.
        /// </summary>
        private static IReadOnlyDictionary<TrackSegmentTypeTag, TimeRegionType> m_timeRegionDictionary = new Dictionary<TrackSegmentTypeTag, TimeRegionType>()
        {
            { TrackSegmentTypeTags.Straight,        TimeRegionType.Straight     },
            { TrackSegmentTypeTags.CornerLeft,      TimeRegionType.CornerLeft   },
            { TrackSegmentTypeTags.CornerRight,     TimeRegionType.CornerRight  },
        };
    }
}
