using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator
{
    /// <summary>
    /// Creates the Velrator bottom composite; both Velrator track and sport layouts use it.
    /// </summary>
    public delegate IVelratorTrackSportBottomOverlay VelratorTrackSportBottomOverlayFactory(bool readDatum);
}
