/*
 * Draws a horizontal colour band whose hue reports the sign of a time delta: red when
 * ITimeDeltaOverlay.Delta is positive, green when negative. Nothing is drawn when the delta is
 * missing or exactly zero. The band spans the canvas clip size and is opaque in the middle, fading
 * to a faint tint at both edges.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using System;
using System.Collections.Generic;
using System.Drawing;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimeDeltaIndicator
{
    public class TimeDeltaIndicatorRenderer : OverlayRendererBase<ITimeDeltaOverlay>
    {
        /// <summary>
        /// Each opaque colour has a twin with the same RGB and alpha 30 out of 255, used at the
        /// band ends.
        /// </summary>
        private static readonly Color s_positiveColor = Color.FromArgb(237, 46, 48);
        private static readonly Color s_transparentPositiveColor = Color.FromArgb(30, 237, 46, 48);
        private static readonly Color s_negativeColor = Color.FromArgb(60, 255, 0);
        private static readonly Color s_transparentNegativeColor = Color.FromArgb(30, 60, 255, 0);

        public TimeDeltaIndicatorRenderer()
        {   
        }

        protected override void RenderOverlay(ITimeDeltaOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            if (!overlay.Delta.HasValue)
            {
                return;
            }

            TimeSpan? delta = overlay.Delta;
            // A zero delta draws nothing, so the >= test below only ever sees positive values.
            if (delta == TimeSpan.Zero)
            {
                return;
            }

            Rectangle bounds = canvas.GetDeviceClipBounds();

            Color color;
            Color otherColor;
            if (delta >= TimeSpan.Zero)
            {
                color = s_positiveColor;
                otherColor = s_transparentPositiveColor;
            }
            else
            {
                color = s_negativeColor;
                otherColor = s_transparentNegativeColor;
            }

            // Stops at 0, 0.5 and 1 along a line from x=0 to the clip width put the opaque colour
            // in the centre; for a 200-wide clip it peaks at x=100 and fades to the alpha-30 tint
            // at x=0 and x=200. The rectangle starts at 0,0 rather than at the clip location.
            canvas.DrawLinearGradient(
                    new RectangleF(0, 0, bounds.Width, bounds.Height),
                    new PointF(0, 0),
                    new PointF(bounds.Width, 0),
                    new List<Color>()
                    {
                        otherColor,
                        color,
                        otherColor,
                    },
                    new List<float>()
                    {
                        0,
                        0.5f,
                        1,
                    },
                    TileMode.Clamp
                    );
           
        }
    }
}
