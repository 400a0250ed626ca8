/*
 * Configures the shared digital-speed renderer for the sport view. The text uses the regular font
 * family at 60 and 23 points, centred, with a 1.5 stroke and a drop shadow offset 1.5 downward
 * with a blur of 0.5 on both axes. All measuring and drawing happen in the base class.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using Qualefen.Services;
using static GalriRa.Overlays.Performance.Osprey.Renderers.DigitalVehicleSpeedOverlayRendererBase;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.SportDigitalVehicleSpeed;

public class SportDigitalVehicleSpeedOverlayRenderer : DigitalVehicleSpeedOverlayRendererBase
{
    private const string s_fontFamily = "gm_font_family_regular";
    private const int s_speedFontSizePts = 60;
    private const int s_unitsFontSizePts = 23;
    private const float s_dropShadowDX = 0;
    private const float s_dropShadowDY = 1.5f;
    private const float s_dropShadowSigmaX = 0.5f;
    private const float s_dropShadowSigmaY = 0.5f;
    private const float s_strokeWidth = 1.5f;

    /// <summary>
    /// s_fontFamily fills both of the base class's font-family arguments, and the two point sizes
    /// follow them in the same order.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public SportDigitalVehicleSpeedOverlayRenderer(IUnitsDatabaseService unitsDatabaseService,
        IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
        : base(s_fontFamily, s_fontFamily, s_speedFontSizePts, s_unitsFontSizePts, s_strokeWidth, s_dropShadowDX,
            s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, unitsDatabaseService, fontRegistrar,
            Alignment.Center, imageFilterFactory)
    {
    }
}
