/*
 * Composite of five children: throttle, brake, force magnitude, gear, and tachometer with engine
 * start-stop. Unlike the Velrator bottom composite, it holds throttle and brake directly rather
 * than inside a forces-and-throttle child.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public interface ITimingBottomOverlay : IOverlay
    {
        IThrottlePositionOverlay ThrottlePositionOverlay { get; }
        IBrakePositionOverlay BrakePositionOverlay { get; }
        IForcesMagnitudeOverlay ForcesMagnitudeOverlay { get; }
        IGearOverlay GearOverlay { get; }
        ITachoEngineStartStopOverlay TachoEngineStartStopOverlay { get; }
    }
}
