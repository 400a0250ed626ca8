/*
 * Fits a hybrid powertrain overlay onto the canvas by scaling a 202 by 55.02 design area uniformly
 * into the device clip bounds. The tacho child renderer draws first, inside its own clipped strip.
 * For hybrid vehicles, the electric power gauge child renderer then draws in a band below the
 * strip. For non-hybrid vehicles, the tacho strip moves down 15 design units and the gauge is not
 * drawn. Each child is wrapped in Save, ClipRect and Restore, so one child's clip never limits the
 * next.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.HybridPowertrain
{
  public class HybridPowertrainOverlayRenderer : OverlayRendererBase<IHybridPowertrainOverlay>
  {

    private readonly IOverlayRenderer<ITachoEngineStartStopOverlay> m_tachoRenderer;
    private readonly IOverlayRenderer<IElectricVehiclePowerGaugeOverlay> m_electricVehiclePowerGaugeRenderer;

    private const float s_canvasWidth = 202.0F;
    private const float s_canvasHeight = 55.02F;

    public HybridPowertrainOverlayRenderer(
      IOverlayRenderer<ITachoEngineStartStopOverlay> tachoRenderer,
      IOverlayRenderer<IElectricVehiclePowerGaugeOverlay> electricVehiclePowerGaugeRenderer
    )
    {
      m_tachoRenderer = tachoRenderer.ThrowIfNull(nameof(tachoRenderer));
      m_electricVehiclePowerGaugeRenderer = electricVehiclePowerGaugeRenderer.ThrowIfNull(nameof(electricVehiclePowerGaugeRenderer));
    }

    protected override void RenderOverlay(IHybridPowertrainOverlay overlay, ICanvas canvas)
    {
      overlay.ThrowIfNull(nameof(overlay));
      canvas.ThrowIfNull(nameof(canvas));

      var renderBounds = canvas.GetDeviceClipBounds();
      // Taking the smaller ratio keeps the design aspect ratio. For example, 404 by 220 bounds
      // give min(2.0, about 4.0) = 2, so every design unit becomes 2 device units.
      var renderScale = Math.Min(renderBounds.Width / s_canvasWidth, renderBounds.Height / s_canvasHeight);

      // Render the tacho center according to whether the vehicle is HYBRID or not
      var tachoOffsetY = overlay.IsHybrid ? 0.0F : 15.0F;
      canvas.Save();
      // Design rectangle (2.75, offset, 200 by 36) is converted to device space by scaling and
      // adding the bounds origin. For a non-hybrid vehicle at scale 2, its top lies 30 device
      // units below bounds.Y.
      var tachoClipBounds = new RectangleF(
        2.750F * renderScale + renderBounds.X,
        tachoOffsetY * renderScale + renderBounds.Y,
        200.0F * renderScale,
        36.0F * renderScale);

      canvas.ClipRect(tachoClipBounds);
      m_tachoRenderer.Render(overlay.TachoOverlay, canvas);
      canvas.Restore();

      // Non-hybrid vehicles stop after the tacho, so the gauge band stays empty.
      if (!overlay.IsHybrid)
        return;

      canvas.Save();
      // Gauge band spans the full design width from y 33 to 56, so it overlaps the last 3 units of
      // the tacho strip (0 to 36).
      var powerGaugeClipBounds = new RectangleF(
        renderBounds.X,
        33.0F * renderScale + renderBounds.Y,
        s_canvasWidth * renderScale,
        23.0F * renderScale);

      canvas.ClipRect(powerGaugeClipBounds);
      m_electricVehiclePowerGaugeRenderer.Render(overlay.ElectricVehiclePowerGaugeOverlay, canvas);
      canvas.Restore();
    }
  }
}
