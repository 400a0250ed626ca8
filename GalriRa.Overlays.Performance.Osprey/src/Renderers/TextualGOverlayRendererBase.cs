/*
 * Shows a g-force value as one digit, a decimal point and one digit, followed by a "G" in its own
 * colour. Each character is drawn as a black shadowed outline under a filled glyph. The
 * constructor measures every digit, the point and the G once. From those measurements it fixes a
 * baseline and equal-width digit cells, so the layout does not shift as the value changes. Each
 * render clamps the value to 0–1.5, rounds it to one decimal, scales the layout to fit the clip
 * and draws the characters at their precomputed positions.
 */
#region Using Directives

using System;
using Color = System.Drawing.Color;
using System.Collections.Generic;
using System.Globalization;

using Qualefen.Attributes;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;

using Qualefen.Extensions;

#endregion

namespace GalriRa.Overlays.Performance.Osprey.Renderers
{
    
    /// <summary>
    /// Subclasses supply sizes, fonts, spacing, shadow settings and the G colour through the
    /// constructor.
    /// </summary>
    public abstract class TextualGOverlayRendererBase : OverlayRendererBase<IForcesMagnitudeOverlay>
    {

        #region Private Members

        /// <summary>
        /// The fill styles are white for the value and the given colour for the G; both outline
        /// styles are black and carry the drop shadow.
        /// </summary>
        private readonly TextStyle m_valueTextFillStyle;
        private readonly TextStyle m_valueTextStrokeStyle;
        private readonly TextStyle m_gTextFillStyle;
        private readonly TextStyle m_gTextStrokeStyle;

        private const double s_minValue = 0;
        /// <summary>
        /// Capping at 1.5 keeps exactly one digit before the point, which DrawTextElements relies
        /// on when it reads characters 0 and 2.
        /// </summary>
        private const double s_maxValue = 1.5d;

        private const int s_height = 21;
        /// <summary>
        /// The vertical fit divides by 21 + 2 = 23.
        /// </summary>
        private const int s_heightPadding = 2;

        private const string s_gString = "G";
        private const string s_valueFormat = "{0:F1}";
        private const string s_decimalPointString = ".";

        private readonly float m_decimalPointWidth;
        private readonly float m_widestDigitWidth;
        private readonly float m_maxWidth;

        private readonly float m_gTextX;
        /// <summary>
        /// The x position of the G and the baseline y shared by every character.
        /// </summary>
        private readonly float m_textY;

        /// <summary>
        /// Widths of "0" to "9" in the value font, used to centre each digit in its cell.
        /// </summary>
        private readonly Dictionary<string, float> m_digitWidths = new Dictionary<string, float>();

        #endregion

        #region Constructor

        protected TextualGOverlayRendererBase(
            float valueTextSize,
            float gTextSize,
            float strokeWidth,
            float textYPadding,
            float valueGSpacing,
            float dropShadowDX,
            float dropShadowDY,
            float dropShadowSigmaX,
            float dropShadowSigmaY,
            string valueFontFamily,
            string gFontFamily,
            Color gColor,
            IFontRegistrar fontRegistrar,
            IImageFilterFactory imageFilterFactory)
        {
            // Checked here because the style initialisers below take it directly.
            ThrowHelper.ThrowIfNull(fontRegistrar, nameof(fontRegistrar));

            var dropShadowFilter = ThrowHelper.ThrowIfNull(imageFilterFactory, nameof(imageFilterFactory)).CreateDropShadow(
                dropShadowDX,
                dropShadowDY,
                dropShadowSigmaX,
                dropShadowSigmaY,
                Color.Black);

            m_valueTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = valueFontFamily,
                FillStyle = FillStyle.Fill,
                Color = Color.White,
                TextSize = valueTextSize
            };

            m_valueTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = valueFontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Color.Black,
                TextSize = valueTextSize,
                StrokeWidth = strokeWidth,
                ImageFilter = dropShadowFilter
            };

            m_gTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = gFontFamily,
                FillStyle = FillStyle.Fill,
                Color = gColor,
                TextSize = gTextSize
            };

            m_gTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = gFontFamily,
                FillStyle = FillStyle.Stroke,
                Color = Color.Black,
                TextSize = gTextSize,
                StrokeWidth = strokeWidth,
                ImageFilter = dropShadowFilter
            };

            // Measures each digit in the value fill style, keeping the widest width and the
            // tallest height.
            for (var digit = 0; digit < 10; digit++)
            {
                var digitText = $"{digit}";
                (float digitWidth, float digitHeight) = MeasureText(digitText);
                m_digitWidths.Add(digitText, digitWidth);

                if (digitWidth > m_widestDigitWidth)
                    m_widestDigitWidth = digitWidth;

                if (digitHeight > m_textY)
                    m_textY = digitHeight;
            }

            // The tallest digit height plus padding becomes the baseline. For example, 15 + 3
            // gives 18.
            m_textY += textYPadding;

            // Calculate positions
            m_decimalPointWidth = MeasureText(s_decimalPointString).width;
            var gWidth = MeasureText(s_gString, m_gTextFillStyle).width;
            // Two widest-digit cells plus the point plus the gap. For example, 10 × 2 + 4 + 2 =
            // 26; with a G width of 12, the layout is 38 wide.
            m_gTextX = (m_widestDigitWidth * 2) + m_decimalPointWidth + valueGSpacing;
            m_maxWidth = m_gTextX + gWidth;
        }

        #endregion

        #region OverlayRendererBase<IForceMagnitudeOverlay> Member Overrides

        protected override void RenderOverlay(IForcesMagnitudeOverlay overlay, ICanvas canvas)
        {
            ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
            ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

            var deviceBounds = (System.Drawing.RectangleF)canvas.GetDeviceClipBounds();

            // Fits the layout in both directions. For example, a 76 by 46 clip gives min(76 / 38,
            // 46 / 23) = 2.
            var scale = Math.Min(deviceBounds.Width / m_maxWidth, deviceBounds.Height / (s_height + s_heightPadding));

            canvas.Save();

            canvas.NormalizeBounds(deviceBounds.Location, scale);

            // Out-of-range values are pinned, so 2.3 becomes 1.5 and −0.2 becomes 0, and 1.46
            // rounds to 1.5. NaN passes through the clamp and rounding unchanged, so it is
            // replaced with 0 on the next line.
            var displayG = Math.Round(Math.Clamp(overlay.G, s_minValue, s_maxValue), 1);
            // The invariant culture makes the separator '.', so index 1 is the point and index 2
            // is the decimal digit.
            var formattedG = string.Format(CultureInfo.InvariantCulture, s_valueFormat, double.IsNaN(displayG) ? 0d : displayG);

            DrawTextElements(canvas, formattedG);
            
            canvas.Restore();
        }

        #endregion

        #region Drawing Helpers

        /// <summary>
        /// The first digit is centred in the first cell, the point starts at the end of that cell,
        /// and the second digit is centred in the cell after the point. For example, a widest digit
        /// of 10 and a "1" of width 6 offsets the 1 by 2.
        /// </summary>
        private void DrawTextElements(
            [ValidatedNotNull] ICanvas canvas,
            string formattedG)
        {
            ThrowHelper.ThrowIfNull(formattedG, nameof(formattedG));

            var leftChar = formattedG[0].ToString();
            var leftDigitWidth = (m_widestDigitWidth - m_digitWidths[leftChar]) / 2f;
            DrawText(canvas, leftChar, leftDigitWidth);

            DrawText(canvas, s_decimalPointString, m_widestDigitWidth);

            var rightChar = formattedG[2].ToString();
            var rightDigitWidth = (m_widestDigitWidth - m_digitWidths[rightChar]) / 2f;
            DrawText(canvas, rightChar, m_widestDigitWidth + m_decimalPointWidth + rightDigitWidth);

            // G
            DrawText(canvas, s_gString, m_gTextX, m_gTextStrokeStyle, m_gTextFillStyle);
        }


        /// <summary>
        /// Defaults to the value fill style, which sets both the digit and decimal point metrics.
        /// </summary>
        private (float width, float height) MeasureText(string text, TextStyle textStyle = null)
        {
            textStyle ??= m_valueTextFillStyle;

            return RendererHelper.MeasureText(text, textStyle);
        }

        /// <summary>
        /// Draws the outline through the clip helper, then the fill on top at the same point. Both
        /// default to the value styles and both use the shared baseline.
        /// </summary>
        private void DrawText(
            [ValidatedNotNull] ICanvas canvas,
            string text,
            float textX = 0f,
            TextStyle strokeStyle = null,
            TextStyle fillStyle = null)
        {
            RendererHelper.ClipAndDrawText(canvas, text, textX, m_textY, strokeStyle ?? m_valueTextStrokeStyle);
            canvas.DrawText(text, textX, m_textY, fillStyle ?? m_valueTextFillStyle);
        }

        #endregion

    }
}
