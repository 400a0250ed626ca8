/*
 * Supplies a fixed set of text and shadow settings to the digital speed base renderer and adds no
 * drawing logic of its own: the font family, point sizes, stroke width, shadow offsets and blur,
 * the units database service, font registrar, image filter factory and right alignment all reach
 * the base through this one constructor call.
 */
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimingDigitalVehicleSpeed;

/// <summary>
/// An overlay renderer that renders speed digitally using a custom defined font into a rectangle on the HUD.
/// Units are provided by the units database service.
/// </summary>
public class TimingDigitalVehicleSpeedOverlayRenderer : DigitalVehicleSpeedOverlayRendererBase
{
    /// <summary>
    /// The same family name is passed twice, once for the speed digits and once for the units
    /// label.
    /// </summary>
    private const string s_fontFamily = "gm_font_family_regular";
    /// <summary>
    /// Speed digits are 60 pt and units text 23 pt, so the units label is drawn at well under half
    /// the digit size.
    /// </summary>
    private const int s_speedFontSizePts = 60;
    private const int s_unitsFontSizePts = 23;
    /// <summary>
    /// Shadow offset has no shift along X and 1.5 along Y, with a 0.5 blur sigma on each axis.
    /// </summary>
    private const float s_dropShadowDX = 0.0f;
    private const float s_dropShadowDY = 1.5f;
    private const float s_dropShadowSigmaX = 0.5f;
    private const float s_dropShadowSigmaY = 0.5f;
    private const float s_strokeWidth = 1.5f;

    /// <summary>
    /// Excluded from coverage measurement; the body is empty and only forwards values to the base.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public TimingDigitalVehicleSpeedOverlayRenderer(IUnitsDatabaseService unitsDatabaseService,
                                                    IFontRegistrar fontRegistrar,
                                                    IImageFilterFactory imageFilterFactory) : base(s_fontFamily,
                                                                                                   s_fontFamily,
                                                                                                   s_speedFontSizePts,
                                                                                                   s_unitsFontSizePts,
                                                                                                   s_strokeWidth,
                                                                                                   s_dropShadowDX,
                                                                                                   s_dropShadowDY,
                                                                                                   s_dropShadowSigmaX,
                                                                                                   s_dropShadowSigmaY,
                                                                                                   unitsDatabaseService,
                                                                                                   fontRegistrar,
                                                                                                   DigitalVehicleSpeedOverlayRendererBase.Alignment.Right,
                                                                                                   imageFilterFactory)
    {
    }
}
