/*
 * Hands the injected single-timer renderer, a row height of 18 and a spacing of 3 to the shared
 * timers base class, which does the layout and drawing.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.AmbientAirTemperature;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.PerformanceTimers;

public class PerformanceTimersOverlayRenderer : PerformanceTimersOverlayRendererBase
{
    /// <summary>
    /// These are the same values the composite renderer passes as its s_singleTimerHeight and
    /// s_timersSpacing.
    /// </summary>
    private const float s_singleTimerHeight = 18;
    private const float s_timersSpacing = 3;

    public PerformanceTimersOverlayRenderer(
        IOverlayRenderer<IPerformanceTimerOverlay> performanceTimerOverlayRenderer)
        : base(performanceTimerOverlayRenderer, s_singleTimerHeight, s_timersSpacing)
    {
    }
}
