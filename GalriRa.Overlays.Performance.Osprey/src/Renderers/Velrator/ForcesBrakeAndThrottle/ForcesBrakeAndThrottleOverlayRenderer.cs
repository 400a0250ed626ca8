/*
 * Draws a composite overlay by handing four child renderers the same canvas: brake position,
 * friction bubble, throttle position and forces magnitude. Each child is shown only inside its own
 * clip rectangle. The rectangles are laid out in a 115.9 × 60.09 design space and scaled uniformly
 * to the canvas's device clip bounds. Each child draw sits between Save and Restore, so its clip
 * is removed before the next child runs. Autofac key filters choose which brake and throttle
 * renderers are injected.
 */
using System;
using System.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Drawing;
using Autofac.Features.AttributeFilters;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.ForcesBrakeAndThrottle
{
    /// <summary>
    /// Renderer for the Velrator Forces Brake and Throttle overlay. See <see cref="IForcesBrakeAndThrottleOverlay"/>.
    /// </summary>
    public class ForcesBrakeAndThrottleOverlayRenderer : OverlayRendererBase<IForcesBrakeAndThrottleOverlay>
    {
        /// <summary>
        /// Child renderers, checked for null once at construction and reused on every render.
        /// </summary>
        readonly IOverlayRenderer<IFrictionBubbleOverlay> m_frictionBubbleRenderer;
        readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
        readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
        readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;

        /// <summary>
        /// Design-space size of the whole layout; the clip rectangle numbers below are in these
        /// units before scaling.
        /// </summary>
        const float s_width = 115.9f;
        const float s_height = 60.09f;

        public ForcesBrakeAndThrottleOverlayRenderer(
            IOverlayRenderer<IFrictionBubbleOverlay> frictionBubbleRenderer,
            [KeyFilter(OverlayRendererKeys.GMBrakeSport)] IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
            [KeyFilter(OverlayRendererKeys.GMThrottleSport)] IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
            IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeOverlay)
        {
            m_frictionBubbleRenderer = frictionBubbleRenderer.ThrowIfNull(nameof(frictionBubbleRenderer));
            m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
            m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
            m_forcesMagnitudeRenderer = forcesMagnitudeOverlay.ThrowIfNull(nameof(forcesMagnitudeOverlay));
        }

        #region OverlayRendererBase<IForcesBrakeAndThrottleOverlay> Methods

        /// <inheritdoc/>
        protected override void RenderOverlay(IForcesBrakeAndThrottleOverlay overlay, ICanvas canvas)
        {
            // Both arguments are checked before any canvas state is read or changed.
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var deviceClipBounds = canvas.GetDeviceClipBounds();
            // Taking the smaller ratio keeps the aspect ratio and fits both dimensions. For
            // example, bounds of 231.8 × 60.09 give ratios 2 and 1, so scale is 1 and the extra
            // width stays unused.
            var scale = Math.Min(deviceClipBounds.Width / s_width, deviceClipBounds.Height / s_height);

            // Draw order matters where clips overlap. Design x 17–23 is shared by the brake and
            // bubble rectangles, and x 57.6–62.6 by the bubble and throttle, so the later child
            // paints over the earlier one there.
            canvas.Save();
            // Each rectangle is offset by the clip origin, so the layout follows wherever the
            // device clip sits.
            var brakePositionClipRectangle = new RectangleF(deviceClipBounds.X, deviceClipBounds.Y, 23f * scale, 73.2f * scale);
            canvas.ClipRect(brakePositionClipRectangle);
            m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
            // Restore drops this clip; without it the next ClipRect would intersect with this one.
            canvas.Restore();

            canvas.Save();
            var frictionBubbleClipRectangle = new RectangleF(17f * scale + deviceClipBounds.X, 7.2f * scale + deviceClipBounds.Y, 45.6f * scale, 45.6f * scale);
            canvas.ClipRect(frictionBubbleClipRectangle);
            m_frictionBubbleRenderer.Render(overlay.FrictionBubbleOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            var throttlePositionClipRectangle = new RectangleF(57.6f * scale + deviceClipBounds.X, deviceClipBounds.Y, 23f * scale, 73.2f * scale);
            canvas.ClipRect(throttlePositionClipRectangle);
            m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // Forces magnitude sits at the lower right, design x 84.2 to 119.2 and y 40.2 to 52.2.
            var forcesMagnitudeClipRegion = new RectangleF(84.2f * scale + deviceClipBounds.X, 40.2f * scale + deviceClipBounds.Y, 35f * scale, 12f * scale);
            canvas.ClipRect(forcesMagnitudeClipRegion);
            m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
            canvas.Restore();
        }

        #endregion
    }
}
