/*
 * Composes the sport top bar from three child renderers: date and time, odometer, and a
 * key-selected digital vehicle speed renderer. The layout is designed on a 493 by 81 grid.
 * RenderOverlay picks the uniform scale that fits that grid into the clip bounds and gives each
 * child its own scaled clip rectangle. Each child is wrapped in a Save/Restore pair so one child's
 * clip does not limit the next. The children draw onto the same canvas in the order date/time,
 * odometer, speed.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using Autofac.Features.AttributeFilters;
using Qualefen.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.SportTop;

[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
public class SportTopOverlayRenderer : OverlayRendererBase<ISportTopOverlay>
{
    private const int s_width = 493;
    private const int s_height = 81;
    private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
    private readonly IOverlayRenderer<IOdometerOverlay> m_odometerRenderer;
    private readonly IOverlayRenderer<IDateTimeOverlay> m_dateTimeRenderer;

    /// <summary>
    /// With Autofac's KeyFilter, the container injects the speed renderer registered under the
    /// GMDigitalVehicleSpeedSport key rather than any IVehicleSpeedOverlay renderer.
    /// </summary>
    public SportTopOverlayRenderer(
        [KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedSport)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer,
        IOverlayRenderer<IOdometerOverlay> odometerRenderer,
        IOverlayRenderer<IDateTimeOverlay> dateTimeRenderer)
    {
        m_vehicleSpeedRenderer = vehicleSpeedRenderer.ThrowIfNull();
        m_odometerRenderer = odometerRenderer.ThrowIfNull();
        m_dateTimeRenderer = dateTimeRenderer.ThrowIfNull();
    }

    protected override void RenderOverlay(ISportTopOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();

        var clipRect = (RectangleF) canvas.GetDeviceClipBounds();
        // Taking the smaller ratio keeps the aspect ratio and fits both dimensions. Example: a 986
        // by 243 clip gives min(2, 3) = 2.
        var scale = Math.Min(clipRect.Width / s_width, clipRect.Height / s_height);

        canvas.Save();

        var dateTimeClipRect = new RectangleF(9.901f * scale, 9.741f * scale, 148.518f * scale, 47.137f * scale);
        // ClipRect can only narrow the current clip, so each child's clip is undone with Restore
        // before the next child sets its own.
        canvas.ClipRect(dateTimeClipRect, antiAlias: false);

        m_dateTimeRenderer.Render(overlay.DateTimeOverlay, canvas);

        canvas.Restore();
        canvas.Save();

        var odometerClipRect = new RectangleF(9.901f * scale, 61.25f * scale, 148.518f * scale, 18.5f * scale);
        canvas.ClipRect(odometerClipRect, antiAlias: false);

        m_odometerRenderer.Render(overlay.OdometerOverlay, canvas);

        canvas.Restore();
        canvas.Save();

        // The speed clip is 83 tall on an 81-tall grid, so it reaches slightly below the design
        // height.
        var vehicleSpeedClipRect = new RectangleF(199.67f * scale, 0 * scale, 103f * scale, 83f * scale);
        canvas.ClipRect(vehicleSpeedClipRect, antiAlias: false);
            
        m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);

        canvas.Restore();
    }
}
