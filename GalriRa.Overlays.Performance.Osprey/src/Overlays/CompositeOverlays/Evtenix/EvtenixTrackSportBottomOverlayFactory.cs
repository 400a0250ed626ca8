using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    /// <summary>
    /// Creates the Evtenix bottom composite used by the Evtenix track layout.
    /// </summary>
    public delegate IEvtenixTrackSportBottomOverlay EvtenixTrackSportBottomOverlayFactory(bool readDatum);
}
