/*
 * Supplies PerformanceTimersOverlayRendererBase with the renderer for one timer, a per-timer
 * height of 11.27 and a timer spacing of 4.16. The class adds no other behaviour.
 */
using GalriRa.Drawing;
using Qualefen;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Layout;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimers;

public class PerformanceTimersOverlayRenderer : PerformanceTimersOverlayRendererBase
{
    /// <summary>
    /// The same two values appear in the composite renderer's constants.
    /// </summary>
    private const float s_singleTimerHeight = 11.27f;
    private const float s_timersSpacing = 4.16f;
    
    public PerformanceTimersOverlayRenderer(IOverlayRenderer<IPerformanceTimerOverlay> performanceTimerOverlayRenderer)
        : base(performanceTimerOverlayRenderer, s_singleTimerHeight, s_timersSpacing)
    {
    }
}
