/*
 * Lays out five child renderers for performance timers, active handling, traction mode, drive mode
 * and vehicle speed inside one top timing panel designed at 375.4 by 133.34 units. RenderOverlay
 * computes one uniform scale from the canvas clip bounds. For each child it then saves the canvas,
 * intersects the clip with that child's scaled rectangle, renders the matching sub-overlay and
 * restores, so no clip carries into the next child. Children are drawn in the order written.
 */
using Autofac.Features.AttributeFilters;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Layout;
using GalriRa.Drawing;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingTop
{
    /// <summary>
    /// Renderer for the Osprey timing top overlay.
    /// </summary>
    public class TimingTopOverlayRenderer : OverlayRendererBase<ITimingTopOverlay>
    {
        /// <summary>
        /// Design-space size; the rectangles below are in these units, and with a 375.4 by 266.68
        /// clip the scale is min(1, 2) = 1, so width limits it.
        /// </summary>
        private const float s_width = 375.4f;
        private const float s_height = 133.34f;

        /// <summary>
        /// Only the vehicle speed renderer is picked by an Autofac key filter; the rest are
        /// resolved by type.
        /// </summary>
        private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
        private readonly IOverlayRenderer<IDriveModeOverlay> m_driveModeRenderer;
        private readonly IOverlayRenderer<IPerformanceTractionModeOverlay> m_performanceTractionModeRenderer;
        private readonly IOverlayRenderer<IActiveHandlingOverlay> m_activeHandlingRenderer;
        private readonly IOverlayRenderer<IPerformanceTimersCompositeOverlay> m_performanceTimersRenderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimingTopOverlayRenderer" /> class.
        /// </summary>
        /// <param name="vehicleSpeedRenderer">The <see cref="IVehicleSpeedOverlay" /> overlay renderer.</param>
        /// <param name="activeHandlingRenderer">The <see cref="IActiveHandlingOverlay" /> overlay renderer.</param>
        /// <param name="performanceTractionModeRenderer">The <see cref="IPerformanceTractionModeOverlay" /> overlay renderer.</param>
        /// <param name="driveModeRenderer">The <see cref="IDriveModeOverlay" /> overlay renderer.</param>
        /// <param name="performanceTimersRenderer">The <see cref="IPerformanceTimersCompositeOverlay" /> overlay renderer.</param>
        public TimingTopOverlayRenderer(
            [KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedTiming)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer,
            IOverlayRenderer<IActiveHandlingOverlay> activeHandlingRenderer,
            IOverlayRenderer<IPerformanceTractionModeOverlay> performanceTractionModeRenderer,
            IOverlayRenderer<IDriveModeOverlay> driveModeRenderer,
            IOverlayRenderer<IPerformanceTimersCompositeOverlay> performanceTimersRenderer)
        {
            // Fields are assigned in the constructor's parameter order, which differs from the
            // field declaration order; only the names tie each parameter to its field.
            m_vehicleSpeedRenderer = vehicleSpeedRenderer.ThrowIfNull(nameof(vehicleSpeedRenderer));
            m_activeHandlingRenderer = activeHandlingRenderer.ThrowIfNull(nameof(activeHandlingRenderer));
            m_performanceTractionModeRenderer = performanceTractionModeRenderer.ThrowIfNull(nameof(performanceTractionModeRenderer));
            m_driveModeRenderer = driveModeRenderer.ThrowIfNull(nameof(driveModeRenderer));
            m_performanceTimersRenderer = performanceTimersRenderer.ThrowIfNull(nameof(performanceTimersRenderer));
        }

        /// <inheritdoc />
        protected override void RenderOverlay(ITimingTopOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = canvas.GetDeviceClipBounds();
            var scale = System.Math.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

            canvas.Save();
            // Performance timers.
            var perfTimersClipRect = new System.Drawing.RectangleF(
                7.00f * scale,
                9.50f * scale,
                150.0f * scale,
                124.0f * scale);
            canvas.ClipRect(perfTimersClipRect, ClipOperation.Intersect, false);
            m_performanceTimersRenderer.Render(overlay.PerformanceTimersCompositeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Active Handling.
            var activeHandlingClipRect = new System.Drawing.RectangleF(
                188.00f * scale,
                8.00f * scale,
                22.00f * scale,
                22.00f * scale);
            canvas.ClipRect(activeHandlingClipRect, ClipOperation.Intersect, false);
            m_activeHandlingRenderer.Render(overlay.ActiveHandlingOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Performance Traction Mode.
            var driveModeClipRect = new System.Drawing.RectangleF(
                215.00f * scale,
                8.00f * scale,
                22.00f * scale,
                22.00f * scale);
            // The rectangle at x 215 limits the performance traction mode renderer, which occupies
            // the second icon slot.
            canvas.ClipRect(driveModeClipRect, ClipOperation.Intersect, false);
            m_performanceTractionModeRenderer.Render(overlay.PerformanceTractionModeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Drive mode.
            var performanceTractionModeClipRect = new System.Drawing.RectangleF(
                242.00f * scale,
                9.00f * scale,
                22.00f * scale,
                22.00f * scale);
            // The rectangle at x 242, one unit lower than the other two slots, limits the drive
            // mode renderer.
            canvas.ClipRect(performanceTractionModeClipRect, ClipOperation.Intersect, false);
            m_driveModeRenderer.Render(overlay.DriveModeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Vehicle speed.
            var vehicleSpeedClipRect = new System.Drawing.RectangleF(
                272.0f * scale,
                1.9f * scale,
                108.9f * scale,
                62.00f * scale);
            canvas.ClipRect(vehicleSpeedClipRect, ClipOperation.Intersect, false);
            // Drawn last; no other rectangle reaches past x 264, so nothing overlaps it.
            m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);
            canvas.Restore();
        }
    }
}
