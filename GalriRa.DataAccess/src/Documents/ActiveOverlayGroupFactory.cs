using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IActiveOverlayGroup"/>s.
    /// </summary>
    public delegate IActiveOverlayGroup ActiveOverlayGroupFactory(ITimeRange timeRange, OverlayGroupTag overlayGroupTag, int version = 1);
}
