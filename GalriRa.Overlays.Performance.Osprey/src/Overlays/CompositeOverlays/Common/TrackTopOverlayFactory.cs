using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    /// <summary>
    /// Creates the track top composite; both Evtenix and Velrator track layouts share it.
    /// </summary>
    public delegate ITrackTopOverlay TrackTopOverlayFactory(bool readDatum);
}
