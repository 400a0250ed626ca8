/*
 * Composite for the Velrator bottom band, shared by the track and sport layouts. It nests the
 * forces-brake-and-throttle composite and adds gear and a tachometer with engine start-stop.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator
{
    public interface IVelratorTrackSportBottomOverlay : IOverlay
    {
        IForcesBrakeAndThrottleOverlay ForcesBrakeAndThrottleOverlay { get; }
        IGearOverlay GearOverlay { get; }
        ITachoEngineStartStopOverlay TachoEngineStartStopOverlay { get; }
    }
}
