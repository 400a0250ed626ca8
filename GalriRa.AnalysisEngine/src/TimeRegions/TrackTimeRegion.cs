using Qualefen.TimeRegions;
using System;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ITrackTimeRegion"/>
    public class TrackTimeRegion : TimeRegion, ITrackTimeRegion
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackTimeRegion"/> class.
        /// </summary>
        /// <param name="start">A <see cref="TimeSpan"/> representing the start time of this region.</param>
        /// <param name="end">A <see cref="TimeSpan"/> representing the end time of this region.</param>
        /// <param name="type">A <see cref="TimeRegionType"/> representing the overall <see cref="ITimeRegion"/> type.</param>
        /// <param name="trackSegmentIndex">The index of the corresponding
        /// <see cref="Geo.Tracks.ITrackSegment"/> in its owning <see cref="Geo.Tracks.ITrackDefinition"/>.</param>
        /// <param name="displayName">The name of this region, if any.</param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TrackTimeRegion(TimeSpan start,
                               TimeSpan end,
                               TimeRegionType type,
                               int trackSegmentIndex,
                               string? displayName = default)
            : base(start,
                   end,
                   type,
                   displayName)
        {
            // This is -1 for off-track filler regions that do not map to a segment.
            this.TrackSegmentIndex = trackSegmentIndex;
        }

        #endregion Constructors

        #region Instance properties

        /// <summary>
        /// Index into the owning track definition's Segments, or -1 when the region does not map to
        /// a segment.
        /// </summary>
        public int TrackSegmentIndex { get; }

        #endregion Instance properties
    }
}
