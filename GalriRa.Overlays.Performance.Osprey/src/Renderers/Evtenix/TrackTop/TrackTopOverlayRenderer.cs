/*
 * Lays out nine child widgets in a 493 by 83 design space, scaled uniformly to fit the canvas clip
 * bounds. Each child renders between Save and Restore inside its own clip rectangle, and children
 * read that rectangle back as their device clip bounds. Two children draw the same time delta
 * overlay: one as text and one as a thin strip across the top. They are told apart by Autofac key
 * filters. The track map goes first, so any later widget whose rectangle overlaps it draws over
 * it.
 */
namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackTop
{
    using System;
    using System.Drawing;
    using Autofac.Features.AttributeFilters;
    using Qualefen.Extensions;
    using Drawing;
    using Layout;
    using Common.Overlays;
    using Osprey.Overlays;

    using Osprey.Overlays.CompositeOverlays.Common;

    public class TrackTopOverlayRenderer : OverlayRendererBase<ITrackTopOverlay>
    {
        private const int s_width = 493;
        private const int s_height = 83;

        private readonly IOverlayRenderer<ILapTimeOverlay> m_lapTimeRenderer;
        private readonly IOverlayRenderer<ITimeDeltaOverlay> m_timeDeltaTextualRenderer;
        private readonly IOverlayRenderer<ITimeDeltaOverlay> m_timeDeltaIndicatorRenderer;
        private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
        private readonly IOverlayRenderer<IActiveHandlingOverlay> m_activeHandlingRenderer;
        private readonly IOverlayRenderer<IPerformanceTractionModeOverlay> m_performanceTractionModeRenderer;
        private readonly IOverlayRenderer<IDriveModeOverlay> m_driveModeRenderer;
        private readonly IOverlayRenderer<ITrackMapOverlay> m_trackMapRenderer;
        private readonly IOverlayRenderer<ISteeringAngleOverlay> m_steeringAngleRenderer;

        /// <summary>
        /// KeyFilter makes Autofac resolve each parameter from the registration with that key. This
        /// is how two renderers of the same ITimeDeltaOverlay type can arrive as different
        /// implementations.
        /// </summary>
        public TrackTopOverlayRenderer(IOverlayRenderer<ILapTimeOverlay> lapTimeRenderer, [KeyFilter(OverlayRendererKeys.GMTimeDeltaTextual)] IOverlayRenderer<ITimeDeltaOverlay> timeDeltaTextualRenderer, [KeyFilter(OverlayRendererKeys.GMTimeDeltaIndicator)] IOverlayRenderer<ITimeDeltaOverlay> timeDeltaIndicatorRenderer, [KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedSport)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer, IOverlayRenderer<IActiveHandlingOverlay> activeHandlingRenderer, IOverlayRenderer<IPerformanceTractionModeOverlay> performanceTractionModeRenderer, IOverlayRenderer<IDriveModeOverlay> driveModeRenderer, IOverlayRenderer<ITrackMapOverlay> trackMapRenderer, IOverlayRenderer<ISteeringAngleOverlay> steeringAngleRenderer)
        {
            m_lapTimeRenderer = lapTimeRenderer.ThrowIfNull(nameof(lapTimeRenderer));
            m_timeDeltaTextualRenderer = timeDeltaTextualRenderer.ThrowIfNull(nameof(timeDeltaTextualRenderer));
            m_timeDeltaIndicatorRenderer = timeDeltaIndicatorRenderer.ThrowIfNull(nameof(timeDeltaIndicatorRenderer));
            m_vehicleSpeedRenderer = vehicleSpeedRenderer.ThrowIfNull(nameof(vehicleSpeedRenderer));
            m_activeHandlingRenderer = activeHandlingRenderer.ThrowIfNull(nameof(activeHandlingRenderer));
            m_performanceTractionModeRenderer = performanceTractionModeRenderer.ThrowIfNull(nameof(performanceTractionModeRenderer));
            m_driveModeRenderer = driveModeRenderer.ThrowIfNull(nameof(driveModeRenderer));
            m_trackMapRenderer = trackMapRenderer.ThrowIfNull(nameof(trackMapRenderer));
            m_steeringAngleRenderer = steeringAngleRenderer.ThrowIfNull(nameof(steeringAngleRenderer));
        }

        protected override void RenderOverlay(ITrackTopOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var localBounds = (RectangleF)canvas.GetDeviceClipBounds();

            // At 986 by 166 the scale is 2. At 986 by 83 the height wins with a scale of 1.
            var scale = Math.Min(localBounds.Width / s_width, localBounds.Height / s_height);

            canvas.Save();
            // The top offset is a fixed 2 px and is not multiplied by scale. The 78-unit square is
            // the bounds the track map renderer sizes itself from. At scale 1 its line width is 78
            // times 0.012 = 0.936, which is raised to the 2 px minimum.
            var widgetClipBounds = new RectangleF(0, 2, 78 * scale, 78 * scale);
            canvas.ClipRect(widgetClipBounds);
            m_trackMapRenderer.Render(overlay.TrackMapOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The x offset is written as a sum of design units, here 94.
            var widgetLapTimeBounds = new RectangleF((92 + 2) * scale, 14 * scale, 80 * scale, 14.5f * scale);
            canvas.ClipRect(widgetLapTimeBounds);
            m_lapTimeRenderer.Render(overlay.LapTime, canvas);
            canvas.Restore();

            canvas.Save();
            // The textual delta is drawn below the lap time, starting at 37 units.
            var widgetTimeDeltaTextualBounds = new RectangleF((82 + 1) * scale, 37 * scale, 90 * scale, 14 * scale);
            canvas.ClipRect(widgetTimeDeltaTextualBounds);
            m_timeDeltaTextualRenderer.Render(overlay.TimeDeltaOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // This strip covers the full design width and the top 2 units, drawing the same
            // overlay as the textual delta.
            var widgetTimeDeltaIndicatorBounds = new RectangleF(0, 0, 493 * scale, 2 * scale);
            canvas.ClipRect(widgetTimeDeltaIndicatorBounds);
            m_timeDeltaIndicatorRenderer.Render(overlay.TimeDeltaOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The speed widget starts at x 177.5, right after the textual delta area, which ends
            // at 173.
            var widgetVehicleSpeedBounds = new RectangleF((1 + 176.5f) * scale, (2.5f) * scale, 132.6f * scale, 80.5f * scale);
            canvas.ClipRect(widgetVehicleSpeedBounds);
            m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The three 28-unit icons sit at x 316, 346.5 and 377, each 30.5 units apart, all at y
            // 9.5.
            var widgetActiveHandlingBounds = new RectangleF((1.5f + 314.5f) * scale, (1.0f + 8.5f) * scale, 28f * scale, 28f * scale);
            canvas.ClipRect(widgetActiveHandlingBounds);
            m_activeHandlingRenderer.Render(overlay.ActiveHandlingOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            var widgetPerformanceTractionModeBounds = new RectangleF((1.5f + 345f) * scale, (1.0f + 8.5f) * scale, 28f * scale, 28f * scale);
            canvas.ClipRect(widgetPerformanceTractionModeBounds);
            m_performanceTractionModeRenderer.Render(overlay.PerformanceTractionModeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            var widgetDriveModeBounds = new RectangleF((1.5f + 375.5f) * scale, (1.0f + 8.5f) * scale, 28f * scale, 28f * scale);
            canvas.ClipRect(widgetDriveModeBounds);
            m_driveModeRenderer.Render(overlay.DriveModeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The steering widget starts at x 403, after the last icon ends at 405? No: it begins
            // at 403 and spans 77.5 units to 480.5, staying within the 493-unit width.
            var widgetSteeringAngleBounds = new RectangleF((1 + 402) * scale, (1.5f + 8.5f) * scale, 77.5f * scale, 77.5f * scale);
            canvas.ClipRect(widgetSteeringAngleBounds);
            m_steeringAngleRenderer.Render(overlay.SteeringAngleOverlay, canvas);
            canvas.Restore();
        }
    }
}
