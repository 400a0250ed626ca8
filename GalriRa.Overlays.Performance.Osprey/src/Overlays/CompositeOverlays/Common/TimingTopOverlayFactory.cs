using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    /// <summary>
    /// Creates the timing top composite for the Velrator timing layout.
    /// </summary>
    public delegate ITimingTopOverlay TimingTopOverlayFactory(bool readDatum);
}
