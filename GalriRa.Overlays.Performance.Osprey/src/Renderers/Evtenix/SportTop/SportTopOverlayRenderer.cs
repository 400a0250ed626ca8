/*
 * Composes the top strip of the sport layout from three child renderers: date and time, odometer,
 * and a vehicle speed renderer selected by key. Each render scales a 493 by 83 design layout to
 * the canvas clip and gives each child its own clipped rectangle. Every child is wrapped in Save
 * and Restore, so one clip never limits the next. Date and time sit above the odometer in a left
 * column, and speed sits to the right.
 */
using System.Drawing;
using Autofac.Features.AttributeFilters;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Layout;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportTop;

public class SportTopOverlayRenderer : OverlayRendererBase<ISportTopOverlay>
{
    private const int s_width = 493;
    private const int s_height = 83;

    private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
    private readonly IOverlayRenderer<IOdometerOverlay> m_odometerRenderer;
    private readonly IOverlayRenderer<IDateTimeOverlay> m_dateTimeRenderer;

    public SportTopOverlayRenderer(
        [KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedSport)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer,
        IOverlayRenderer<IOdometerOverlay> odometerRenderer,
        IOverlayRenderer<IDateTimeOverlay> dateTimeRenderer)
    {
        m_vehicleSpeedRenderer = ThrowHelper.ThrowIfNull(vehicleSpeedRenderer, nameof(vehicleSpeedRenderer));
        m_odometerRenderer = ThrowHelper.ThrowIfNull(odometerRenderer, nameof(odometerRenderer));
        m_dateTimeRenderer = ThrowHelper.ThrowIfNull(dateTimeRenderer, nameof(dateTimeRenderer));
    }

    protected override void RenderOverlay(ISportTopOverlay overlay, ICanvas canvas)
    {
        ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
        ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

        RectangleF clipBounds = canvas.GetDeviceClipBounds();
        // A uniform scale keeps the aspect ratio. A 986 by 166 clip gives min(2, 2) = 2, while a
        // 986 by 83 clip gives min(2, 1) = 1, so the tighter dimension wins.
        float scale = Math.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

        canvas.Save();
        // Rectangles are in design units multiplied by scale. The left column spans x 8 to 156.5,
        // and date and time take y 10 to 55.
        RectangleF dateTimeBounds = new RectangleF(8 * scale,
                                                   10 * scale,
                                                   148.5f * scale,
                                                   45f * scale);
        canvas.ClipRect(dateTimeBounds);
        m_dateTimeRenderer.Render(overlay.DateTimeOverlay, canvas);
        canvas.Restore();

        canvas.Save();
        // The odometer takes y 63.5 to 81.5 in the same column, 8.5 units below the date and time.
        RectangleF odometerBounds = new RectangleF(8 * scale,
                                                   63.5f * scale,
                                                   148.5f * scale,
                                                   18f * scale);
        canvas.ClipRect(odometerBounds);
        m_odometerRenderer.Render(overlay.OdometerOverlay, canvas);
        canvas.Restore();

        canvas.Save();
        // Speed spans x 177.5 to 310.1 and y 2.5 to 83, reaching the bottom of the 83-unit design
        // height.
        RectangleF speedBounds = new RectangleF(177.5f * scale,
                                                2.5f * scale,
                                                132.6f * scale,
                                                80.5f * scale);
        canvas.ClipRect(speedBounds);
        m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);
        canvas.Restore();
    }
}
