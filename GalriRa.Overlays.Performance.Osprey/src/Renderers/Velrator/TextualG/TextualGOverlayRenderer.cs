/*
 * Supplies fixed typography and shadow constants to TextualGOverlayRendererBase in a single
 * constructor call, adding no state or methods of its own.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Renderers;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TextualG
{
    /// <summary>
    /// Fixes the font, sizes, outline and shadow settings for the Velrator cornering-force readout;
    /// all drawing is done by the base class.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TextualGOverlayRenderer : TextualGOverlayRendererBase
    {   
        /// <summary>
        /// This one regular family fills both font arguments of the base, just as s_textSize fills
        /// both size arguments.
        /// </summary>
        private const string s_fontFamily = "gm_font_family_regular";
        private const float s_textSize = 24f;
        private const float s_strokeWidth = 1.25f;
        private const float s_textYPadding = 1.0f;
        private const float s_valueGSpacing = 1.5f;
        /// <summary>
        /// Shadow offset straight down by 1.5 with a 0.5 blur in each direction; these four values
        /// reach the base in this order, right after the spacing.
        /// </summary>
        private const float s_dropShadowDX = 0.0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;

        /// <summary>
        /// Text colour is fixed to white; only the font registrar and image filter factory come
        /// from the caller.
        /// </summary>
        public TextualGOverlayRenderer(IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory) : base(s_textSize, s_textSize, s_strokeWidth, s_textYPadding, s_valueGSpacing, s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, s_fontFamily, s_fontFamily, Color.White, fontRegistrar, imageFilterFactory)
        {
           
        }
    }
}
