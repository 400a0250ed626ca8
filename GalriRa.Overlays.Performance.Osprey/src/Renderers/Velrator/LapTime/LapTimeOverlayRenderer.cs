/*
 * Draws a lap time as outlined white text that is scaled to fit the canvas clip. The constructor
 * builds a black stroke style with a drop shadow and a white fill style. It then measures a sample
 * time with the fill style to get a reference width. Each render scales the canvas by that width
 * and a fixed height. It draws the stroke pass and then the fill pass at the same baseline.
 */
using System;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.LapTime
{
    public class LapTimeOverlayRenderer : OverlayRendererBase<ILapTimeOverlay>
    {
        private static readonly Color s_textColor = Color.White;
        /// <summary>
        /// Sample time of 59 minutes, 59 seconds and 999 milliseconds. It is formatted with the
        /// same format as real lap times, and its measured width sets the horizontal scale
        /// reference.
        /// </summary>
        private static readonly TimeSpan s_widestTime = new(0, 0, 59, 59, 999);

        private readonly float m_maxWidth;
        private readonly float m_textY;
        private readonly ITextStyle m_timeTextFillStyle;
        private readonly ITextStyle m_timeTextStrokeStyle;

        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;
        private const float s_strokeWidth = 1.25f;

        /// <summary>
        /// Reference height in unscaled units. Text is drawn on the baseline at 21 - 2 = 19, which
        /// leaves 2 units below it.
        /// </summary>
        private const int s_height = 21;
        private const float s_textSize = 24.0f;
        private const int s_bottomTextPadding = 2;
        private const string s_fontFamily = "gm_font_family_regular";

        public LapTimeOverlayRenderer(Func<ITextStyle> textStyleFactory, IImageFilterFactory imageFilterFactory)
        {
            textStyleFactory.ThrowIfNull(nameof(textStyleFactory));
            // Formatted before the styles exist, but only measured once the fill style is fully
            // configured.
            string text = CreateText(s_widestTime);
            IImageFilter imageFilter = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory))
                .CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

            m_timeTextFillStyle = textStyleFactory.Invoke();
            m_timeTextFillStyle.Color = s_textColor;
            m_timeTextFillStyle.AntiAlias = true;
            m_timeTextFillStyle.TextSize = s_textSize;
            m_timeTextFillStyle.FontStyle = FontStyle.None;
            m_timeTextFillStyle.FillStyle = FillStyle.Fill;
            m_timeTextFillStyle.FontFamily = s_fontFamily;

            // A second, separately configured style. It draws a black outline with a drop shadow
            // beneath the white fill.
            m_timeTextStrokeStyle = textStyleFactory.Invoke();
            m_timeTextStrokeStyle.Color = Color.Black;
            m_timeTextStrokeStyle.AntiAlias = true;
            m_timeTextStrokeStyle.TextSize = s_textSize;
            m_timeTextStrokeStyle.FontStyle = FontStyle.None;
            m_timeTextStrokeStyle.FillStyle = FillStyle.Stroke;
            m_timeTextStrokeStyle.StrokeWidth = s_strokeWidth;
            m_timeTextStrokeStyle.ImageFilter = imageFilter;
            m_timeTextStrokeStyle.FontFamily = s_fontFamily;

            // Measured with the fill style only, so the outline width and shadow are not part of
            // the reference width.
            var (maxWidth, textY) = text.MeasureText(m_timeTextFillStyle);
            m_maxWidth = maxWidth;
            m_textY = textY;
        }

        protected override void RenderOverlay(ILapTimeOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = canvas.GetDeviceClipBounds();
            // Takes the smaller axis ratio so the text fits both ways. For a 300x21 clip with a
            // 150-unit reference width, the ratios are 2 and 1, so the scale is 1.
            float scale = MathF.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / (float)s_height);

            // Save and Restore bracket the normalization, so the translate and scale do not leak
            // into later drawing on the same canvas.
            canvas.Save();
            canvas.NormalizeBounds(clipBounds.Location, scale);
            Draw(canvas, overlay.LapTime, overlay.PreviousLapTime);
            canvas.Restore();
        }

        private void Draw(ICanvas canvas, TimeSpan? lapTime, TimeSpan? previousLapTime)
        {
            // With no current lap time, nothing is drawn.
            if (lapTime == null)
            {
                return;
            }

            TimeSpan displayedLapTime = lapTime.Value;
            // Just after a lap starts, for example at 1.5 s, the previous lap's time is shown
            // instead. If there is no previous lap, the small current value is shown as is.
            if (lapTime.Value.TotalSeconds < 2.0 && previousLapTime != null)
            {
                displayedLapTime = previousLapTime.Value;
            }

            string text = CreateText(displayedLapTime);

            // Outline first, then fill on top, both at the same position, so the white text keeps
            // a dark edge.
            canvas.ClipAndDrawText(text, 0, s_height - s_bottomTextPadding, m_timeTextStrokeStyle);
            canvas.DrawText(text, 0, s_height - s_bottomTextPadding, m_timeTextFillStyle);
        }

        /// <summary>
        /// Formats with the format string from Resources and the current culture, for both the
        /// measuring sample and the drawn text.
        /// </summary>
        private static string CreateText(TimeSpan value)
        {
            return value.ToString(Resources.LapTimeOverlayRenderer_TimeTextFormat, CultureInfo.CurrentCulture);
        }
    }
}
