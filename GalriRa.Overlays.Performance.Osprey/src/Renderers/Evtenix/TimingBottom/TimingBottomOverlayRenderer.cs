/*
 * Lays out six child renderers for brake, throttle, hybrid powertrain, charge indicator, gear and
 * forces magnitude inside one bottom timing panel. The panel is designed at 375.4 by 67.52 units.
 * RenderOverlay scales every child rectangle by one factor, clips the canvas to it and passes the
 * matching sub-overlay to that child's renderer. Each child is bracketed by Save and Restore, so a
 * clip set for one child never narrows the next. Children are drawn in the order written.
 */
using Autofac.Features.AttributeFilters;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;
using GalriRa.Overlays.Layout;
using GalriRa.Drawing;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingBottom
{
    /// <summary>
    /// Renderer for the Osprey timing bottom overlay.
    /// </summary>
    public class TimingBottomOverlayRenderer : OverlayRendererBase<IEvtenixTimingBottomOverlay>
    {
        /// <summary>
        /// Design-space size of the panel; every rectangle below is given in these units and
        /// multiplied by the scale computed from them.
        /// </summary>
        private const float s_width = 375.4f;
        private const float s_height = 67.52f;

        /// <summary>
        /// Brake and throttle renderers are chosen by Autofac key filtering, so the container must
        /// register renderers under those keys; the other four are resolved by type alone.
        /// </summary>
        private readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
        private readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
        private readonly IOverlayRenderer<IHybridPowertrainOverlay> m_hybridPowertrainRenderer;
        private readonly IOverlayRenderer<IChargeIndicatorOverlay> m_chargeIndicatorRenderer;
        private readonly IOverlayRenderer<IGearOverlay> m_gearRenderer;
        private readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimingBottomOverlayRenderer" /> class.
        /// </summary>
        /// <param name="brakePositionRenderer">The <see cref="IBrakePositionOverlay" /> overlay renderer.</param>
        /// <param name="throttlePositionRenderer">The <see cref="IThrottlePositionOverlay" /> overlay renderer.</param>
        /// <param name="hybridPowertrainRenderer">The <see cref="IHybridPowertrainOverlay" /> overlay renderer.</param>
        /// <param name="chargeIndicatorRenderer">The <see cref="IChargeIndicatorOverlay" /> overlay renderer.</param>
        /// <param name="gearRenderer">The <see cref="IGearOverlay" /> overlay renderer.</param>
        /// <param name="forcesMagnitudeRenderer">The <see cref="IForcesMagnitudeOverlay" /> overlay renderer.</param>
        public TimingBottomOverlayRenderer(
            [KeyFilter(OverlayRendererKeys.GMBrakeTiming)] IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
            [KeyFilter(OverlayRendererKeys.GMThrottleTiming)] IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
            IOverlayRenderer<IHybridPowertrainOverlay> hybridPowertrainRenderer,
            IOverlayRenderer<IChargeIndicatorOverlay> chargeIndicatorRenderer,
            IOverlayRenderer<IGearOverlay> gearRenderer,
            IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeRenderer)
        {
            m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
            m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
            m_hybridPowertrainRenderer = hybridPowertrainRenderer.ThrowIfNull(nameof(hybridPowertrainRenderer));
            m_chargeIndicatorRenderer = chargeIndicatorRenderer.ThrowIfNull(nameof(chargeIndicatorRenderer));
            m_gearRenderer = gearRenderer.ThrowIfNull(nameof(gearRenderer));
            m_forcesMagnitudeRenderer = forcesMagnitudeRenderer.ThrowIfNull(nameof(forcesMagnitudeRenderer));
        }

        /// <inheritdoc />
        protected override void RenderOverlay(IEvtenixTimingBottomOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = canvas.GetDeviceClipBounds();
            // Uniform scale from the tighter axis: a 750.8 by 135.04 clip gives 2, while 750.8 by
            // 100 gives min(2, 1.481) = 1.481, leaving unused width.
            var scale = System.Math.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

            canvas.Save();
            // Brake Position.
            var brakePositionClipRect = new System.Drawing.RectangleF(
                 18.66f * scale,
                 23.12f * scale,
                 20.00f * scale,
                 36.86f * scale);
            // Intersect narrows the current clip to the rectangle, which is why each block
            // restores the saved state before the next child's clip is applied.
            canvas.ClipRect(brakePositionClipRect, ClipOperation.Intersect, false);
            // Only the clip is changed before this call; the canvas is not translated or scaled
            // here.
            m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Throttle Position.
            var throttlePositionClipRect = new System.Drawing.RectangleF(
                42.66f * scale,
                23.12f * scale,
                20.00f * scale,
                37.00f * scale);
            // The throttle rectangle sits 24 units right of the brake rectangle and is 0.14 units
            // taller.
            canvas.ClipRect(throttlePositionClipRect, ClipOperation.Intersect, false);
            m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Hybrid Powertrain.
            var hybridPowertrainClipRect = new System.Drawing.RectangleF(
                 86.51f * scale,
                 9.50f * scale,
                 200.00f * scale,
                 55.02f * scale);
            // The largest region, 200 by 55.02 units starting at x 86.51, lies between the
            // throttle bar and the charge indicator.
            canvas.ClipRect(hybridPowertrainClipRect, ClipOperation.Intersect, false);
            m_hybridPowertrainRenderer.Render(overlay.HybridPowertrainOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Charge Indicator.
            var chargeIndicatorClipRect = new System.Drawing.RectangleF(
                288.00f * scale,
                32.48f * scale,
                22.50f * scale,
                22.50f * scale);
            canvas.ClipRect(chargeIndicatorClipRect, ClipOperation.Intersect, false);
            m_chargeIndicatorRenderer.Render(overlay.ChargeIndicatorOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Gear.
            var gearClipRect = new System.Drawing.RectangleF(
                314.50f * scale,
                21.23f * scale,
                55.00f * scale,
                55.00f * scale);
            // The gear rectangle runs from y 21.23 to 76.23, past the 67.52 design height, so any
            // part outside the canvas's current clip is cut off by the intersection.
            canvas.ClipRect(gearClipRect, ClipOperation.Intersect, false);
            m_gearRenderer.Render(overlay.GearOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Forces Magnitude.
            var forcesMagnitudeClipRect = new System.Drawing.RectangleF(
                 21.35f * scale,
                 3.50f * scale,
                 38.71f * scale,
                 18.50f * scale);
            // Drawn last, in the strip from y 3.5 to 22 above the brake and throttle bars, which
            // start at y 23.12, so it does not overlap them.
            canvas.ClipRect(forcesMagnitudeClipRect, ClipOperation.Intersect, false);
            m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
            canvas.Restore();
        }
    }
}
