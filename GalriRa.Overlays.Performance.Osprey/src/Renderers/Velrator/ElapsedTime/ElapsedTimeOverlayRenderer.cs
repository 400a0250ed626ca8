/*
 * Gives the elapsed-time renderer its fixed look. The base class gets a font, size, height, bottom
 * padding and stroke width, plus a black drop-shadow filter that the image filter factory builds
 * once, in the constructor. Apart from that constructor, the class adds no behaviour of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GalriRa.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.ElapsedTime
{
    /// <summary>
    /// Renderer for the Velrator Elapsed Time overlay.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ElapsedTimeOverlayRenderer : ElapsedTimeOverlayRendererBase
    {
        #region CADIndexing

        /// <summary>
        /// Shadow offset: none on the horizontal axis and one unit on the vertical axis.
        /// </summary>
        const float s_dropShadowDX = 0.0f;
        const float s_dropShadowDY = 1.0f;
        /// <summary>
        /// Blur spread of the shadow, equal on both axes, so the softening is the same in every
        /// direction.
        /// </summary>
        const float s_dropShadowSigmaX = 0.5f;
        const float s_dropShadowSigmaY = 0.5f;
        const float s_bottomTextPadding = 2.0f;
        const float s_height = 21.0f;
        /// <summary>
        /// Font family key, passed to the base class unchanged.
        /// </summary>
        const string s_fontFamily = "gm_font_family_regular";
        const float s_fontSize = 24.0f;
        const float s_strokeWidth = 1.25f;

        #endregion

        #region ElapsedTimeOverlayRendererBase Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ElapsedTimeOverlayRenderer"/> class.
        /// </summary>
        /// <param name="textStyleFactory">Factory for creating text styles.</param>
        /// <param name="imageFilterFactory">The imageFilterFactory.</param>
        public ElapsedTimeOverlayRenderer(
            Func<ITextStyle> textStyleFactory,
            IImageFilterFactory imageFilterFactory)
            : base(
                textStyleFactory,
                fontFamily: s_fontFamily,
                fontSize: s_fontSize,
                height: s_height,
                bottomTextPadding: s_bottomTextPadding,
                dropShadowFilter: imageFilterFactory.CreateDropShadowOrThrow(
                    dX: s_dropShadowDX,
                    dY: s_dropShadowDY,
                    sigmaX: s_dropShadowSigmaX,
                    sigmaY: s_dropShadowSigmaY,
                    Color.Black),
                strokeWidth: s_strokeWidth)
        {
        }

        #endregion
    }
}
