/*
 * Gives display names to the regions of a collection. It passes the ordered list of region types
 * to the track segment default name service and then copies each returned name onto the region at
 * the same position. A null name leaves that region's existing display name in place.
 */
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using System;
using System.Linq;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ISecondaryTimeRegionNameProvider" />
    public class SecondaryTimeRegionNameProvider : ISecondaryTimeRegionNameProvider
    {
        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SecondaryTimeRegionNameProvider"/> class.
        /// </summary>
        /// <param name="trackSegmentDefaultNameService">The <see cref="Geo.Tracks.ITrackSegmentDefaultNameService"/> used to generate names for <see cref="TimeRegionType.TrackSegment"/>.</param>
        [Obsolete("This class should be instantiated via Autofac")]
        public SecondaryTimeRegionNameProvider(Geo.Tracks.ITrackSegmentDefaultNameService trackSegmentDefaultNameService) =>
            m_trackSegmentDefaultNameService = trackSegmentDefaultNameService.ThrowIfNull(nameof(trackSegmentDefaultNameService));

        #endregion Constructors and destructor

        #region Instance methods

        public void NameRegions(ITimeRegionCollection timeRegions)
        {
            timeRegions.ThrowIfNull(nameof(timeRegions));

            // Zip pairs regions and names by position and stops at the shorter sequence. If the
            // service returns fewer names than there are regions, the trailing regions keep their
            // names.
            foreach (var (r, name) in timeRegions.Zip(m_trackSegmentDefaultNameService.CreateNames(timeRegions.Select(r => r.Type).AsReadOnlyList()),
                                                      (a, b) => (Region: a, Name: b)))
            {
                // The type pattern fails for null, so a null entry from the service does not
                // overwrite DisplayName.
                if (name is string s)
                    r.DisplayName = s;
            }
        }

        #endregion Instance methods

        #region Instance fields

        private readonly Geo.Tracks.ITrackSegmentDefaultNameService m_trackSegmentDefaultNameService;

        #endregion Instance fields
    }
}
