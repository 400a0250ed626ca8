/*
 * Writes a time delta as signed seconds with two decimals: red with a plus sign when positive,
 * green with a minus sign otherwise. The constructor builds fill and outline text styles and
 * measures the widest possible string once. RenderOverlay uses that width and a fixed height to
 * scale the text to the clip bounds. DrawTimeDelta then clamps, formats and draws the value as a
 * shadowed black outline under a coloured fill. Nothing is drawn when the delta is missing.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using System;
using System.Drawing;
using System.Globalization;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimeDeltaTextual
{
    public class TimeDeltaTextualRenderer : OverlayRendererBase<ITimeDeltaOverlay>
    {
        private static readonly Color s_positiveColor = Color.FromArgb(237, 46, 48);
        private static readonly Color s_negativeColor = Color.FromArgb(28, 219, 118);
        private readonly TextStyle m_positiveTextFillStyle;
        private readonly TextStyle m_negativeTextFillStyle;
        private readonly TextStyle m_positiveTextStrokeStyle;
        private readonly TextStyle m_negativeTextStrokeStyle;
        private const string s_fontFamily = "gm_font_family_regular";
        /// <summary>
        /// Widest string the formats can produce, since the value is clamped to 99.99; its measured
        /// width sets the horizontal scale.
        /// </summary>
        private const string s_widestTime = "+99.99";
        private readonly float m_maxWidth;
        private readonly float m_textY;

        /// <summary>
        /// Design height of the text, used as the vertical divisor when computing the scale.
        /// </summary>
        private const int s_height = 21;
        private const double s_maxAbsoluteDelta = 99.99;
        private const string s_positiveFormat = "+{0:00.00}";
        private const string s_negativeFormat = "-{0:00.00}";
        private const float s_dropShadowDX = 0.0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;
        private const float s_strokeWidth = 1.25f;

        /// <summary>
        /// Ends by measuring s_widestTime with the positive fill style, storing the width in
        /// m_maxWidth and the second returned value in m_textY, the y used for every draw.
        /// </summary>
        public TimeDeltaTextualRenderer(IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
        {
            fontRegistrar.ThrowIfNull(nameof(fontRegistrar));

            // One shadow filter is created and shared by both outline styles, so only the outlines
            // carry the shadow.
            IImageFilter dropShadow = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

            m_positiveTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = s_positiveColor,
                TextSize = 24
            };

            m_negativeTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = s_negativeColor,
                TextSize = 24
            };

            m_positiveTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Color.Black,
                StrokeWidth = s_strokeWidth,
                TextSize = 24,
                ImageFilter = dropShadow
            };

            m_negativeTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Color.Black,
                StrokeWidth = s_strokeWidth,
                TextSize = 24,
                ImageFilter = dropShadow
            };

            (m_maxWidth, m_textY) = RendererHelper.MeasureText(s_widestTime, m_positiveTextFillStyle);
        }

        protected override void RenderOverlay(ITimeDeltaOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            if (!overlay.Delta.HasValue)
            {
                return;
            }

            TimeSpan delta = overlay.Delta.Value;

            RectangleF bounds = canvas.GetDeviceClipBounds();
            // The smaller ratio keeps the widest text inside both dimensions; for example, a
            // 150x42 clip with a measured width of 75 gives min(2, 2) = 2.
            float scale = Math.Min(bounds.Width / m_maxWidth, bounds.Height / s_height);

            // Save and Restore bracket the state changes made by NormalizeBounds so they don't
            // carry into later drawing.
            canvas.Save();
            canvas.NormalizeBounds(bounds.Location, scale);

            DrawTimeDelta(canvas, delta.TotalSeconds);

            canvas.Restore();
        }

        private void DrawTimeDelta(ICanvas canvas, double delta)
        {
            // Clamping keeps at most two integer digits: -120.5 becomes 99.99 and prints as
            // -99.99, while 3.456 prints as +03.46 under the invariant culture.
            double absDelta = Math.Min(Math.Abs(delta), s_maxAbsoluteDelta);

            // Exactly zero falls through to the negative branch and shows as a green -00.00.
            if (delta > 0)
            {
                // The black outline is drawn first so that the coloured fill of the same string at
                // the same position lands on top of it.
                RendererHelper.ClipAndDrawText(canvas, string.Format(CultureInfo.InvariantCulture, s_positiveFormat, absDelta), 0, m_textY, m_positiveTextStrokeStyle);
                canvas.DrawText(string.Format(CultureInfo.InvariantCulture, s_positiveFormat, absDelta), 0, m_textY, m_positiveTextFillStyle);
                return;
            } 

            RendererHelper.ClipAndDrawText(canvas, string.Format(CultureInfo.InvariantCulture, s_negativeFormat, absDelta), 0, m_textY, m_negativeTextStrokeStyle);
            canvas.DrawText(string.Format(CultureInfo.InvariantCulture, s_negativeFormat, absDelta), 0, m_textY, m_negativeTextFillStyle);            
        }
    }
}
