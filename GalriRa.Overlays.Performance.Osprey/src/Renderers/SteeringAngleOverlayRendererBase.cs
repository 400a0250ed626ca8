/*
 * Base for steering-angle renderers. The constructor builds a white fill text style and a black
 * outline text style that share the same font and size; only the outline carries a black drop
 * shadow. DrawDegrees prints the absolute, truncated angle with a degree sign, horizontally
 * centred on the configured X. CreateStyle gives subclasses freshly configured shape styles.
 */
#region Using Directives

using System;

using Qualefen.Attributes;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;

using Qualefen.Extensions;

#endregion

namespace GalriRa.Overlays.Performance.Osprey.Renderers
{
    /// <summary>
    /// Renders steering angle display
    /// </summary>
    public abstract class SteeringAngleOverlayRendererBase : OverlayRendererBase<ISteeringAngleOverlay>
    {
        #region Private Members

        /// <summary>
        /// Invoked once per CreateStyle call.
        /// </summary>
        private readonly Func<IStyle> m_styleFactory;

        private readonly TextStyle m_angleTextFillStyle;
        /// <summary>
        /// Drawn first, under the fill, so the outline and its shadow frame the white text.
        /// </summary>
        private readonly TextStyle m_angleTextStrokeStyle;

        /// <summary>
        /// X is the horizontal centre of the digits; Y is passed unchanged as the text's y
        /// coordinate.
        /// </summary>
        private readonly float m_textXPosition;
        private readonly float m_textYPosition;

        private readonly string m_fontFamily;

        private readonly float m_angleFontSizePts;
        private readonly float m_textStrokeWidth;

        #endregion

        #region Constructor

        /// <summary>
        /// The drop-shadow arguments configure a black shadow filter, which is attached to the
        /// outline style only.
        /// </summary>
        protected SteeringAngleOverlayRendererBase(
            float textXPosition,
            float textYPosition,
            float dropShadowDX,
            float dropShadowDY,
            float dropShadowSigmaX,
            float dropShadowSigmaY,
            string fontFamily,
            float angleSizeFontSizePts,
            float textStrokeWidth,
            IFontRegistrar fontRegistrar,
            Func<IStyle> styleFactory,
            IImageFilterFactory imageFilterFactory)
        {
            m_styleFactory = ThrowHelper.ThrowIfNull(styleFactory, nameof(styleFactory));

            m_textXPosition = textXPosition;
            m_textYPosition = textYPosition;
            m_fontFamily = fontFamily;
            m_angleFontSizePts = angleSizeFontSizePts;
            m_textStrokeWidth = textStrokeWidth;

            // A null filter factory throws before any style is built.
            var dropShadowFilter = ThrowHelper.ThrowIfNull(imageFilterFactory, nameof(imageFilterFactory)).CreateDropShadow(
                dropShadowDX,
                dropShadowDY,
                dropShadowSigmaX,
                dropShadowSigmaY,
                System.Drawing.Color.Black);

            m_angleTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = m_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = System.Drawing.Color.White,
                TextSize = m_angleFontSizePts
            };

            m_angleTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = m_fontFamily,
                FillStyle = FillStyle.Stroke,
                Color = System.Drawing.Color.Black,
                StrokeWidth = m_textStrokeWidth,
                TextSize = m_angleFontSizePts,
                ImageFilter = dropShadowFilter
            };
        }

        #endregion

        #region Style Helpers

        /// <summary>
        /// Returns a new style for each call; with no mask filter given, MaskFilter is set to null.
        /// </summary>
        protected IStyle CreateStyle(
            FillStyle fillStyle,
            System.Drawing.Color color,
            float strokeWidth,
            bool antiAlias = true,
            IMaskFilter maskFilter = null)
        {
            var style = m_styleFactory();

            style.FillStyle = fillStyle;
            style.Color = color;
            style.StrokeWidth = strokeWidth;
            style.AntiAlias = antiAlias;
            style.MaskFilter = maskFilter;

            return style;
        }

        #endregion

        #region Drawing Helpers

        /// <summary>
        /// Add the degree symbol to the provided value and draw the text to the canvas.
        /// </summary>
        /// <param name="canvas">Associated canvas.</param>
        /// <param name="degrees">Degrees to render.</param>
        protected void DrawDegrees(
            [ValidatedNotNull] ICanvas canvas,
            double degrees)
        {
            // Direction is dropped and the fraction cut off: −12.7 and 12.7 both become 12.
            degrees = Math.Abs(degrees);
            degrees = Math.Truncate(degrees);

            // The value is formatted with the current culture; after truncation it has no
            // fractional part, e.g. "12".
            var formattedDegrees = $"{degrees}";
            // Measured before the degree sign is appended, so the digits are centred and the sign
            // hangs to the right. For example, a width of 30 at X 100 starts the text at 85.
            var width = RendererHelper.MeasureTextWidth(formattedDegrees, m_angleTextFillStyle);
            formattedDegrees += "°";

            // The outline is drawn first through the clip helper, then the fill at the same point
            // on top.
            RendererHelper.ClipAndDrawText(
                canvas,
                formattedDegrees,
                m_textXPosition - (width / 2),
                m_textYPosition,
                m_angleTextStrokeStyle);

            canvas.DrawText(
                formattedDegrees,
                m_textXPosition - (width / 2),
                m_textYPosition,
                m_angleTextFillStyle);
        }

        #endregion
    }
}
