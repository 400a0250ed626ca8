using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines an overlay group active over a time range.
    /// </summary>
    public interface IActiveOverlayGroup
    {
        /// <summary>
        /// Gets the time range.
        /// </summary>
        ITimeRange TimeRange { get; }

        /// <summary>
        /// Gets the overlay group tag.
        /// </summary>
        OverlayGroupTag Tag { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        int Version { get; }
    }
}
