/*
 * Draws a traction-control icon while stability control or traction control is active, then fades
 * it out over 250 ms after both go off. The icon is loaded once, at construction. Each render
 * scales the canvas so the icon's 22-unit design size fills the shorter side of the clip bounds.
 * The renderer also records the wall-clock time of the last fully opaque draw, which drives the
 * fade.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.ActiveHandlingIndicator
{
    public class ActiveHandlingIndicatorOverlayRenderer : OverlayRendererBase<IActiveHandlingOverlay>
    {
        private const string s_iconPath = "GalriRa.Overlays.Performance.Osprey.serialized.icn_Traction_Control_m.svg.picture";
        private const float s_iconSize = 22.0f;
        private const int s_fadeDuration = 250;
        private const int s_maxOpacity = 255;
        /// <summary>
        /// Sentinel meaning the icon has never been shown, so nothing fades out at startup.
        /// </summary>
        private static readonly System.DateTime s_defaultDateTime = DateTimeOffset.UnixEpoch.DateTime;
        private readonly Owned<IPicture> m_icon;
        private readonly Func<IStyle> m_styleFactory;
        private System.DateTime m_iconLastDrawn = s_defaultDateTime;

        public ActiveHandlingIndicatorOverlayRenderer(PictureFactory pictureFactory, Func<IStyle> styleFactory)
        {
            pictureFactory.ThrowIfNull(nameof(pictureFactory));
            m_styleFactory = styleFactory.ThrowIfNull(nameof(styleFactory));

            m_icon = OspreyRendererHelper.CreatePicture(pictureFactory, s_iconPath);
        }

        protected override void RenderOverlay(IActiveHandlingOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));
            var clipBounds = canvas.GetDeviceClipBounds();
            var dimension = Math.Min(clipBounds.Width, clipBounds.Height);
            canvas.Save();
            canvas.NormalizeBounds(clipBounds.Location, dimension / s_iconSize);

            if (overlay.ElectronicStabilityControl || overlay.TractionControlSystem)
            {
                DrawIcon(canvas, s_maxOpacity);
                // Refreshed on every active frame, so the fade counts from the last active frame,
                // not from activation.
                m_iconLastDrawn = System.DateTime.Now;
            }
            else if (m_iconLastDrawn != s_defaultDateTime)
            {
                var msSinceOff = (int)System.DateTime.Now.Subtract(m_iconLastDrawn).TotalMilliseconds;
                // Clamping keeps a backwards clock change from giving a negative age. Once 250 ms
                // have passed, nothing is drawn.
                msSinceOff = Math.Clamp(msSinceOff, 0, s_fadeDuration);

                if (msSinceOff < s_fadeDuration)
                {
                    DrawIcon(canvas, GetOpacity(msSinceOff));
                }
            }

            canvas.Restore();
        }

        internal static int GetOpacity(int millisecondsSinceOff)
        {
            // Linear fade. For example, 100 ms after off gives (250 - 100) / 250 × 255 = 153. At 0
            // ms the result is 255, and at 250 ms or more it is 0.
            millisecondsSinceOff = s_fadeDuration - Math.Clamp(millisecondsSinceOff, 0, s_fadeDuration);
            return (int)((millisecondsSinceOff / (double)s_fadeDuration) * s_maxOpacity);
        }

        private void DrawIcon(ICanvas canvas, int opacity)
        {
            // Full opacity draws with no style. Lower values draw with a style whose black colour
            // carries the opacity in its alpha channel.
            if (opacity < s_maxOpacity)
            {
                canvas.DrawPicture(m_icon.Value, new PointF(0.0f, 0.0f), CreateStyle(opacity));
            }
            else
            {
                canvas.DrawPicture(m_icon.Value);
            }
        }

        private IStyle CreateStyle(int opacity)
        {
            var fadeStyle = m_styleFactory();
            fadeStyle.Color = Color.FromArgb(opacity, 0, 0, 0);
            fadeStyle.AntiAlias = true;
            return fadeStyle;
        }
    }
}
