/*
 * Lays out four child widgets in a 375.4 by 75 design space, scaled uniformly to fit the canvas
 * clip bounds. Each child renders inside its own clip rectangle set between Save and Restore, so
 * one child's clip never limits the next. The children draw in this order: forces and pedals,
 * hybrid powertrain, charge indicator, gear. Where rectangles overlap, a later child draws over an
 * earlier one.
 */
using System;
using System.Drawing;
using Qualefen.Extensions;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackSportBottom
{
    public class TrackSportBottomOverlayRenderer : OverlayRendererBase<IEvtenixTrackSportBottomOverlay>
    {
        private const float s_width = 375.4f;
        private const int s_height = 75;
        private readonly IOverlayRenderer<IForcesBrakeAndThrottleOverlay> m_forcesBreakAndThrottleRenderer;
        private readonly IOverlayRenderer<IGearOverlay> m_gearRenderer;
        private readonly IOverlayRenderer<IHybridPowertrainOverlay> m_hybridPowertrainRenderer;
        private readonly IOverlayRenderer<IChargeIndicatorOverlay> m_chargeIndicatorRenderer;

        public TrackSportBottomOverlayRenderer(IOverlayRenderer<IForcesBrakeAndThrottleOverlay> forcesBreakAndThrottleRenderer, IOverlayRenderer<IGearOverlay> gearRenderer, IOverlayRenderer<IHybridPowertrainOverlay> hybridPowertrainRenderer, IOverlayRenderer<IChargeIndicatorOverlay> chargeIndicatorRenderer)
        {
            m_forcesBreakAndThrottleRenderer = forcesBreakAndThrottleRenderer.ThrowIfNull(nameof(forcesBreakAndThrottleRenderer));
            m_gearRenderer = gearRenderer.ThrowIfNull(nameof(gearRenderer));
            m_hybridPowertrainRenderer = hybridPowertrainRenderer.ThrowIfNull(nameof(hybridPowertrainRenderer));
            m_chargeIndicatorRenderer = chargeIndicatorRenderer.ThrowIfNull(nameof(chargeIndicatorRenderer));
        }

        protected override void RenderOverlay(IEvtenixTrackSportBottomOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var localBounds = (RectangleF)canvas.GetDeviceClipBounds();
            // Takes the tighter axis so the layout keeps its proportions. At 750 by 150 the scale
            // is 2. At 750 by 100 the height wins at about 1.33, and the width is left partly
            // unused.
            var scale = Math.Min(localBounds.Width / s_width, localBounds.Height / s_height);

            canvas.Save();
            // Only a clip is set, with no translation. The renderers in this document read their
            // area from GetDeviceClipBounds, so this rectangle is what positions and sizes the
            // child.
            var widgetClipBounds = new RectangleF(2 * scale, 1.8f * scale, 75 * scale, 73.2f * scale);
            canvas.ClipRect(widgetClipBounds);
            m_forcesBreakAndThrottleRenderer.Render(overlay.ForcesBrakeAndThrottleOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Starts at 86.51 design units, about 9.5 units to the right of the first widget's
            // 77-unit right edge.
            var widgetHybridPowertrainBounds = new RectangleF(86.51f * scale, 17f * scale, 200f * scale, 55.02f * scale);
            canvas.ClipRect(widgetHybridPowertrainBounds);
            m_hybridPowertrainRenderer.Render(overlay.HybridPowertrainOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // A 22.5-unit square ending at 310.5, just left of the gear widget at 314.5.
            var widgetChargeIndicatorBounds = new RectangleF(288f * scale, 40f * scale, 22.5f * scale, 22.5f * scale);
            canvas.ClipRect(widgetChargeIndicatorBounds);
            m_chargeIndicatorRenderer.Render(overlay.ChargeIndicatorOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // With 28.25 plus 55, this square reaches 83.25 design units, below the 75-unit design
            // height.
            var widgetGearBounds = new RectangleF(314.5f * scale, 28.25f * scale, 55f * scale, 55f * scale);
            canvas.ClipRect(widgetGearBounds);
            m_gearRenderer.Render(overlay.GearOverlay, canvas);
            canvas.Restore();
        }
    }
}
