namespace GalriRa.AnalysisEngine.Extensions
{
    using Qualefen.TimeRegions;
    using GalriRa.Tags;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Provides instance methods for converting <see cref="TrackSegmentTypeTag"/> to other types.
    /// </summary>
    public static class TimeRegionTypeExtensions
    {
        /// <summary>
        /// Converts the <see cref="TimeRegionType"/> to a track.
        /// </summary>
        /// <param name="timeRegionType">The <see cref="TimeRegionType"/>.</param>
        /// <param name="trackSegmentTypeTag">The output <see cref="TrackSegmentTypeTag"/>.</param>
        /// <returns>TRUE if there was a conversion available; FALSE otherwise.</returns>
        public static bool TryConvertToTrackSegmentType(this TimeRegionType timeRegionType, out TrackSegmentTypeTag trackSegmentTypeTag)
        {
            // The output stays at its default whenever false is returned.
            trackSegmentTypeTag = default;

            switch (timeRegionType)
            {
                case TimeRegionType.CornerLeft:
                    trackSegmentTypeTag = TrackSegmentTypeTags.CornerLeft;
                    return true;
                case TimeRegionType.CornerRight:
                    trackSegmentTypeTag = TrackSegmentTypeTags.CornerRight;
                    return true;
                case TimeRegionType.Straight:
                    trackSegmentTypeTag = TrackSegmentTypeTags.Straight;
                    return true;

                // Only left corners, right corners and straights convert; every other region type
                // returns false.
                default:
                    return false;
            }
        }
    }
}
