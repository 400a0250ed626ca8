/*
 * Composes four child renderers into one 74.66 by 74.01 design box. A friction bubble sits in the
 * middle, tall brake and throttle areas run down the left and right edges and overlap the bubble's
 * sides, and a forces magnitude strip runs across the top. For each child, it builds a
 * device-space rectangle from fixed design offsets times a uniform scale plus the clip origin. It
 * then clips the canvas to that rectangle, renders the child with its own sub-overlay, and
 * restores the canvas before the next child.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using Autofac.Features.AttributeFilters;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ForcesBrakeAndThrottle
{
    public class ForcesBrakeAndThrottleOverlayRenderer : OverlayRendererBase<IForcesBrakeAndThrottleOverlay>
    {
        private readonly IOverlayRenderer<IFrictionBubbleOverlay> m_frictionBubbleRenderer;
        private readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
        private readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
        private readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;

        private const float s_width = 74.66f;
        private const float s_height = 74.01f;


        /// <summary>
        /// KeyFilter makes Autofac supply the renderers registered under these keys for the brake
        /// and throttle parameters.
        /// </summary>
        public ForcesBrakeAndThrottleOverlayRenderer(
            IOverlayRenderer<IFrictionBubbleOverlay> frictionBubbleRenderer,
            [KeyFilter(OverlayRendererKeys.GMBrakeSport)]
            IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
            [KeyFilter(OverlayRendererKeys.GMThrottleSport)]
            IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
            IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeOverlay)
        {
            m_frictionBubbleRenderer = frictionBubbleRenderer.ThrowIfNull(nameof(frictionBubbleRenderer));
            m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
            m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
            m_forcesMagnitudeRenderer = forcesMagnitudeOverlay.ThrowIfNull(nameof(forcesMagnitudeOverlay));
        }

        protected override void RenderOverlay(IForcesBrakeAndThrottleOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = (RectangleF) canvas.GetDeviceClipBounds();
            // Scale that fits the design box inside the clip with equal x and y scaling.
            var normalizedScale = Math.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

            canvas.Save();
            // The design rectangle (13, 14.88, 48.66, 48.66) is scaled and offset by the clip
            // origin. With a scale of 2 and an origin of (10, 20), it becomes (36, 49.76, 97.32,
            // 97.32).
            var bubbleBounds = new RectangleF(13 * normalizedScale + clipBounds.X, 14.88f  * normalizedScale + clipBounds.Y, 48.66f * normalizedScale, 48.66f * normalizedScale);
            // The child draws within the clip set here. Save and Restore around each child keep
            // one child's clip from narrowing the next.
            canvas.ClipRect(bubbleBounds);
            m_frictionBubbleRenderer.Render(overlay.FrictionBubbleOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The brake and throttle areas share the size 28.04 by 68.51 and a top offset of 5.5.
            // The throttle's x of 46.62 puts its right edge at the full design width of 74.66.
            var brakePositionBounds = new RectangleF(clipBounds.X, 5.5f * normalizedScale + clipBounds.Y, 28.04f * normalizedScale, 68.51f * normalizedScale);
            canvas.ClipRect(brakePositionBounds);
            m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            var throttlePositionBounds = new RectangleF(46.62f * normalizedScale + clipBounds.X, 5.5f * normalizedScale + clipBounds.Y, 28.04f * normalizedScale, 68.51f * normalizedScale);
            canvas.ClipRect(throttlePositionBounds);
            m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // A top strip from design x 17.5 to 72, 19 units tall, starting at the clip's top
            // edge.
            var forcesMagnitudeBounds = new RectangleF(17.5f  * normalizedScale + clipBounds.X, clipBounds.Y, 54.5f  * normalizedScale, 19f * normalizedScale);
            canvas.ClipRect(forcesMagnitudeBounds);
            m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
            canvas.Restore();
        }    
    }
}
