/*
 * Configures a textual G-readout renderer by passing a fixed set of text sizes, spacings,
 * drop-shadow offsets, two font families and a gray color to TextualGOverlayRendererBase; the
 * class adds no behavior of its own.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;

using Colors = System.Drawing.Color;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TextualG
{
    [ExcludeFromCodeCoverage]
    public class TextualGOverlayRenderer : TextualGOverlayRendererBase
    {
        private const string s_valueFontFamily = "gm_font_family_chevy_zerv_regular";
        private const string s_gFontFamily = "gm_font_family_chevy_zerv_light";
        private const float s_valueTextSize = 19.0f;
        private const float s_gTextSize = 17.0f;
        private const float s_strokeWidth = 1f;
        private const float s_textYPadding = 1f;
        private const float s_valueGSpacing = 3.5f;
        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0f;
        private const float s_dropShadowSigmaY = 0f;

        /// <summary>
        /// Opaque gray with equal red, green and blue components of 187, passed to the base as
        /// gColor.
        /// </summary>
        private static readonly Colors s_gColor = Colors.FromArgb(187, 187, 187);

        /// <summary>
        /// The first nine constants are passed by position, so their order must match the base
        /// constructor's parameter order; swapping two floats would still compile but change the
        /// layout.
        /// </summary>
        public TextualGOverlayRenderer(IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
            : base(
                s_valueTextSize,
                s_gTextSize,
                s_strokeWidth,
                s_textYPadding,
                s_valueGSpacing,
                s_dropShadowDX,
                s_dropShadowDY,
                s_dropShadowSigmaX,
                s_dropShadowSigmaY,
                valueFontFamily: s_valueFontFamily,
                gFontFamily: s_gFontFamily,
                gColor: s_gColor,
                fontRegistrar,
                imageFilterFactory)
        {
        }
    }
}
