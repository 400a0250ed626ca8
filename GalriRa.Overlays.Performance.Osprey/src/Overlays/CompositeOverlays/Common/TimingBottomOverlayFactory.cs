using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    /// <summary>
    /// Creates the timing bottom composite; the Velrator timing layout calls it.
    /// </summary>
    public delegate ITimingBottomOverlay TimingBottomOverlayFactory(bool readDatum);
}
