/*
 * Configures the shared performance-timer renderer with one fixed look. It uses the regular font
 * family at size 130 in a 180-tall area with a 12.5-wide stroke. It adds a black drop shadow
 * offset 5 downward with a blur sigma of 5 on both axes. The base class does all measuring and
 * drawing; this class only supplies the constants and builds the shadow filter once at
 * construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.PerformanceTimer;

[ExcludeFromCodeCoverage]
public class PerformanceTimerOverlayRenderer : PerformanceTimerOverlayRendererBase
{
    private const float s_dropShadowDX = 0f;
    private const float s_dropShadowDY = 5.0f;
    private const float s_dropShadowSigmaX = 5.0f;
    private const float s_dropShadowSigmaY = 5.0f;
    private const string s_fontFamily = "gm_font_family_regular";
    private const float s_fontSize = 130;
    private const float s_height = 180;
    private const float s_strokeWidth = 12.5f;

    /// <summary>
    /// The shadow filter is created while the base-constructor arguments are evaluated, so a
    /// factory that cannot build it makes construction throw. s_dropShadowDY goes into the filter
    /// and is also passed to the base as a separate argument.
    /// </summary>
    public PerformanceTimerOverlayRenderer(
        Func<ITextStyle> textStyleFactory,
        IFontRegistrar fontRegistrar,
        IUnitsDatabaseService unitsDatabaseService,
        IImageFilterFactory imageFilterFactory)
        :
        base(textStyleFactory, fontRegistrar, unitsDatabaseService, s_fontFamily, s_fontSize, s_height,
            imageFilterFactory.CreateDropShadowOrThrow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX,
                s_dropShadowSigmaY, Color.Black),
            s_dropShadowDY, strokeWidth: s_strokeWidth)
    {
    }
}
