using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    /// <summary>
    /// Creates the Evtenix timing bottom composite from readDatum alone.
    /// </summary>
    public delegate IEvtenixTimingBottomOverlay EvtenixTimingBottomOverlayFactory(bool readDatum);
}
