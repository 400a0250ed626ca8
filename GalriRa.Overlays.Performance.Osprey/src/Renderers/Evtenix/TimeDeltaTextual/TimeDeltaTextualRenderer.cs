/*
 * Draws a signed time delta, in seconds, as colored text over a black, drop-shadowed outline,
 * scaled to fit the canvas clip bounds. The constructor builds a fill style and a stroke style for
 * each sign, all with one font and size. It then measures the widest possible string once to fix
 * the layout width and text y. On each render a missing delta draws nothing. Otherwise the canvas
 * is saved and normalized to the clip bounds, the value is clamped and formatted, and the stroke
 * is drawn before the fill. The canvas is then restored.
 */
using System;
using System.Globalization;
using static GalriRa.Overlays.Performance.Osprey.Extensions.CanvasExtensions;
using GalriRa.Overlays.Performance.Common.Overlays;
using static Qualefen.Extensions.ThrowHelper;
using GalriRa.Overlays.Layout;
using GalriRa.Drawing;
using static GalriRa.Overlays.Performance.Common.Renderers.RendererHelper;

using Colors = System.Drawing.Color;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimeDeltaTextual
{
    public class TimeDeltaTextualRenderer : OverlayRendererBase<ITimeDeltaOverlay>
    {
        /// <summary>
        /// Used only when the delta is greater than zero; s_negativeColor covers zero and negative
        /// deltas.
        /// </summary>
        private static readonly Colors s_positiveColor = Colors.FromArgb(237, 46, 48);
        private static readonly Colors s_negativeColor = Colors.FromArgb(28, 219, 118);

        private readonly TextStyle m_positiveTextFillStyle;
        private readonly TextStyle m_negativeTextFillStyle;
        private readonly TextStyle m_positiveTextStrokeStyle;
        private readonly TextStyle m_negativeTextStrokeStyle;

        private const string s_fontFamily = "gm_font_family_chevy_zerv_light";
        /// <summary>
        /// Longest string the formats can produce after clamping, so measuring it gives a width
        /// that every drawn value fits within.
        /// </summary>
        private const string s_widestTime = "+99.99";
        private readonly float m_maxWidth;
        private readonly float m_textY;

        private const float s_textSize = 24f;
        private const int s_height = 21;
        /// <summary>
        /// Clamp limit matching the two integer and two decimal digits of the formats; without it
        /// 123.4 would print as +123.40 and overflow the measured width.
        /// </summary>
        private const double s_maxAbsoluteDelta = 99.99d;

        private const string s_positiveFormat = "+{0:00.00}";
        private const string s_negativeFormat = "-{0:00.00}";

        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1f;
        private const float s_dropShadowSigmaX = 0f;
        private const float s_dropShadowSigmaY = 0f;
        private const float s_strokeWidth = 1.25f;

        public TimeDeltaTextualRenderer(IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
        {
            fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
            imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory));

            // One drop-shadow filter is shared by both stroke styles; the fill styles carry no
            // filter, so the shadow comes only from the outline layer.
            var imageFilter = imageFilterFactory.CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Colors.Black);

            m_positiveTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = s_positiveColor,
                TextSize = s_textSize,
            };

            m_negativeTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = s_negativeColor,
                TextSize = s_textSize,
            };


            m_positiveTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Colors.Black,
                StrokeWidth = s_strokeWidth,
                TextSize = s_textSize,
                ImageFilter = imageFilter,
            };

            m_negativeTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Colors.Black,
                StrokeWidth = s_strokeWidth,
                TextSize = s_textSize,
                ImageFilter = imageFilter,
            };

            (m_maxWidth, m_textY) = s_widestTime.MeasureText(m_positiveTextStrokeStyle);
        }

        protected override void RenderOverlay(ITimeDeltaOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            if (overlay.Delta.HasValue)
            {
                var delta = overlay.Delta.Value;
                var clipBounds = canvas.GetDeviceClipBounds();
                // Uniform scale limited by the tighter axis, keeping the text's aspect ratio; a
                // 42-pixel-tall clip gives 42 / 21 = 2 unless the width ratio is smaller.
                var scale = System.Math.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / (float)s_height);

                // Save pairs with Restore below so the normalization applied for this draw does
                // not stay on the canvas for later drawing.
                canvas.Save();
                canvas.NormalizeBounds(clipBounds.Location, scale);

                DrawTimeDelta(canvas, delta.TotalSeconds);

                canvas.Restore();
            }
        }

        private void DrawTimeDelta(ICanvas canvas, double delta)
        {
            // Only the magnitude is formatted and the sign comes from the chosen format string; a
            // delta of -123.4 s becomes 99.99 and prints as -99.99.
            var maxAbsoluteDelta = System.Math.Min(System.Math.Abs(delta), s_maxAbsoluteDelta);

            // Zero takes the else branch, so a zero delta prints as -00.00 in the negative color.
            if (delta > 0)
            {
                // The black stroke is drawn first so the colored fill that follows lies on top of
                // it, leaving only the outline and its shadow visible around the glyphs.
                canvas.ClipAndDrawText(
                    string.Format(CultureInfo.InvariantCulture, s_positiveFormat, maxAbsoluteDelta),
                    0,
                    m_textY,
                    m_positiveTextStrokeStyle);

                canvas.DrawText(
                    string.Format(CultureInfo.InvariantCulture, s_positiveFormat, maxAbsoluteDelta),
                    0,
                    m_textY,
                    m_positiveTextFillStyle);
            }
            else
            {
                canvas.ClipAndDrawText(
                    string.Format(CultureInfo.InvariantCulture, s_negativeFormat, maxAbsoluteDelta),
                    0,
                    m_textY,
                    m_negativeTextStrokeStyle);

                canvas.DrawText(
                    string.Format(CultureInfo.InvariantCulture, s_negativeFormat, maxAbsoluteDelta),
                    0,
                    m_textY,
                     m_negativeTextFillStyle);
            }
        }
    }
}
