/*
 * Lays out five child renderers (active handling, vehicle speed, performance traction mode, drive
 * mode and the performance timers composite) on one canvas treated as a 493 by 200 unit design
 * area. RenderOverlay computes one uniform scale from the device clip bounds. For each child it
 * saves the canvas, clips to the child's scaled rectangle, renders the matching sub-overlay and
 * restores, so each clip stays local to one child. The speed renderer is the keyed digital timing
 * variant, and the others are resolved by type.
 */
using System;
using System.Drawing;
using Autofac.Features.AttributeFilters;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimingTop;

public class TimingTopOverlayRenderer : OverlayRendererBase<ITimingTopOverlay>
{
    private const int s_width = 493;
    private const int s_height = 200;

    private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
    private readonly IOverlayRenderer<IDriveModeOverlay> m_driveModeRenderer;
    private readonly IOverlayRenderer<IPerformanceTractionModeOverlay> m_performanceTractionModeRenderer;
    private readonly IOverlayRenderer<IActiveHandlingOverlay> m_activeHandlingRenderer;
    private readonly IOverlayRenderer<IPerformanceTimersCompositeOverlay> m_performanceTimersRenderer;

    /// <summary>
    /// Any null renderer throws here, so RenderOverlay can use the fields without checks.
    /// </summary>
    public TimingTopOverlayRenderer([KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedTiming)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer,
                                    IOverlayRenderer<IActiveHandlingOverlay> activeHandlingRenderer,
                                    IOverlayRenderer<IPerformanceTractionModeOverlay> performanceTractionModeRenderer,
                                    IOverlayRenderer<IDriveModeOverlay> driveModeRenderer,
                                    IOverlayRenderer<IPerformanceTimersCompositeOverlay> performanceTimersRenderer)
    {
        m_vehicleSpeedRenderer = vehicleSpeedRenderer.ThrowIfNull(nameof(vehicleSpeedRenderer));
        m_activeHandlingRenderer = activeHandlingRenderer.ThrowIfNull(nameof(activeHandlingRenderer));
        m_performanceTractionModeRenderer = performanceTractionModeRenderer.ThrowIfNull(nameof(performanceTractionModeRenderer));
        m_driveModeRenderer = driveModeRenderer.ThrowIfNull(nameof(driveModeRenderer));
        m_performanceTimersRenderer = performanceTimersRenderer.ThrowIfNull(nameof(performanceTimersRenderer));
    }
    
    protected override void RenderOverlay(ITimingTopOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        RectangleF clipRect = canvas.GetDeviceClipBounds();

        // The smaller ratio keeps the aspect ratio: bounds 986 by 300 give min(2, 1.5) = 1.5, so
        // the vehicle speed rectangle becomes (580.5, 0, 150, 124.5).
        float incrementalFactor = Math.Min(clipRect.Width / s_width, clipRect.Height / s_height);

        // ActiveHandling
        canvas.Save();
        // Active handling, traction mode and drive mode are 22 by 22 icons in one row at y 11,
        // starting at x 207, 235 and 263, which leaves a 6 unit gap between neighbours.
        RectangleF activeHandling = new (207 * incrementalFactor, 11 * incrementalFactor, 22 * incrementalFactor, 22 * incrementalFactor);
        canvas.ClipRect(activeHandling);
        m_activeHandlingRenderer.Render(overlay.ActiveHandlingOverlay, canvas);
        canvas.Restore();

        // VehicleSpeed
        canvas.Save();
        // Speed occupies x 387 to 487 across the top 83 units; none of the five rectangles
        // overlap, so drawing order does not change what is visible.
        RectangleF vehicleSpeedClipRect = new (387 * incrementalFactor, 0 * incrementalFactor, 100 * incrementalFactor, 83 * incrementalFactor);
        canvas.ClipRect(vehicleSpeedClipRect);
        m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);
        canvas.Restore();
        
        // PerformanceTraction Mode
        canvas.Save();
        RectangleF performanceTractionModeClipRect = new (235 * incrementalFactor, 11 * incrementalFactor, 22 * incrementalFactor, 22 * incrementalFactor);
        canvas.ClipRect(performanceTractionModeClipRect);
        m_performanceTractionModeRenderer.Render(overlay.PerformanceTractionModeOverlay, canvas);
        canvas.Restore();

        // DriveMode
        canvas.Save();
        RectangleF driveModeClipRect = new (263 * incrementalFactor, 11 * incrementalFactor, 22 * incrementalFactor, 22 * incrementalFactor);
        canvas.ClipRect(driveModeClipRect);
        m_driveModeRenderer.Render(overlay.DriveModeOverlay, canvas);
        canvas.Restore();
         
        // Performance Timers on the left.
        canvas.Save();
        // The timers column spans x 12 to 184.5 and y 5.5 to 199.5, nearly the full design height.
        RectangleF performanceTimersClipRect = new (12 * incrementalFactor, 5.5f * incrementalFactor, 172.5f * incrementalFactor, 194 * incrementalFactor);
        canvas.ClipRect(performanceTimersClipRect);
        m_performanceTimersRenderer.Render(overlay.PerformanceTimersCompositeOverlay, canvas);
        canvas.Restore();
    }
}
