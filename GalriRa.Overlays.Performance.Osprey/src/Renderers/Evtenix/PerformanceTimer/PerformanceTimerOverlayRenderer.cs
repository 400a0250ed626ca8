/*
 * Configures the shared performance-timer text renderer for this layout. The class has no members
 * besides its constructor, so all behaviour comes from PerformanceTimerOverlayRendererBase. The
 * constructor passes a font family, font size 90, height 108.9 and top padding 15 to that base,
 * together with the injected style factory, font registrar and units service.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimer;

[ExcludeFromCodeCoverage]
public class PerformanceTimerOverlayRenderer : PerformanceTimerOverlayRendererBase
{
    private const string s_fontFamily = "gm_font_family_meltadex_zerv_light";
    private const float s_fontSize = 90;
    private const float s_height = 108.9f;
    private const float s_paddingTop = 15;

    public PerformanceTimerOverlayRenderer(
        Func<ITextStyle> textStyleFactory,
        IFontRegistrar fontRegistrar,
        IUnitsDatabaseService unitsDatabaseService)
        : base(textStyleFactory,
               fontRegistrar,
               unitsDatabaseService,
               s_fontFamily,
               s_fontSize,
               s_height,
               paddingTop: s_paddingTop)
    {
    }
}
