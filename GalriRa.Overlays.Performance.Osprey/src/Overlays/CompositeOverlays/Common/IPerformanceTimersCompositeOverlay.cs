/*
 * Composite of the timers list, the elapsed time and the ambient air temperature; the timing top
 * composite holds one as a child.
 */
using GalriRa.Overlays.Layout;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public interface IPerformanceTimersCompositeOverlay : IOverlay
    {
        IPerformanceTimersOverlay PerformanceTimersOverlay { get; }
        IElapsedTimeOverlay ElapsedTimeOverlay { get; }
        IAmbientAirTemperatureOverlay AmbientAirTemperatureOverlay { get; }
    }
}
