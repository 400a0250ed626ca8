/*
 * Supplies this design's font, size, height, padding, stroke width and drop shadow to the shared
 * ambient-temperature renderer base, which does all the drawing.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Renderers;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.AmbientAirTemperature
{
    public class AmbientAirTemperatureOverlayRenderer : AmbientAirTemperatureOverlayRendererBase
    {
        public AmbientAirTemperatureOverlayRenderer(Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService, IImageFilterFactory imageFilterFactory)
            : base(
                  textStyleFactory,
                  unitsDatabaseService,
                  s_fontFamily,
                  s_fontSize,
                  s_height,
                  s_bottomTextPadding,
                  imageFilterFactory.CreateDropShadowOrThrow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black),
                  0.5f,
                  s_strokeWidth)
        {
        }

        private const float s_dropShadowDX = 0;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;
        private const float s_strokeWidth = 1.25f;
        private const string s_fontFamily = "gm_font_family_regular";
        private const float s_fontSize = 13.0f;
        private const float s_height = 12;
        private const float s_bottomTextPadding = 2;
    }
}
