/*
 * Composite for the Velrator timing top band, 197 of 278.3 canvas units tall. It holds speed,
 * drive mode, traction mode, active handling, and a nested performance-timers composite that has
 * three children of its own.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public interface ITimingTopOverlay : IOverlay
    {
        IVehicleSpeedOverlay VehicleSpeedOverlay { get; }
        IDriveModeOverlay DriveModeOverlay { get; }
        IPerformanceTractionModeOverlay PerformanceTractionModeOverlay { get; }
        IActiveHandlingOverlay ActiveHandlingOverlay { get; }
        IPerformanceTimersCompositeOverlay PerformanceTimersCompositeOverlay { get; }
    }
}
