/*
 * Sets up the digital speed readout for this variant by handing fixed values to the base renderer.
 * These are a regular and a light font family, point sizes 64 and 16 for speed and units, and a
 * stroke width of 1.5. The drop shadow uses dx 0, dy 1.5 and both sigmas 0, and the readout is
 * centre-aligned. The injected units database, font registrar and image filter factory are passed
 * along too.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DigitalVehicleSpeed
{
    public class DigitalVehicleSpeedOverlayRenderer : DigitalVehicleSpeedOverlayRendererBase
    {
        private const string s_mediumFontFamily = "gm_font_family_chevy_zerv_regular";
        private const string s_lightFontFamily = "gm_font_family_chevy_zerv_light";

        private const int s_speedFontSizePts = 64;
        private const int s_unitsFontSizePts = 16;

        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0f;
        private const float s_dropShadowSigmaY = 0f;

        private const float s_strokeWidth = 1.5f;

        [ExcludeFromCodeCoverage]
        public DigitalVehicleSpeedOverlayRenderer(IUnitsDatabaseService unitsDatabaseService,
            IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
            : base(s_mediumFontFamily, s_lightFontFamily, s_speedFontSizePts, s_unitsFontSizePts, s_strokeWidth,
                s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, unitsDatabaseService,
                fontRegistrar, Alignment.Center, imageFilterFactory)
        {
        }
    }
}
