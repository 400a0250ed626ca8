/*
 * Supplies this variant's elapsed-time text settings to the base renderer: a light font family at
 * size 20, a design height of 20, one unit of bottom padding, plus the text style factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ElapsedTime
{
    [ExcludeFromCodeCoverage]
    public class ElapsedTimeOverlayRenderer : ElapsedTimeOverlayRendererBase
    {
        private const string s_fontFamily = "gm_font_family_chevy_zerv_light";
        private const float s_fontSize = 20f;
        private const float s_height = 20f;
        private const float s_bottomTextPadding = 1f;

        public ElapsedTimeOverlayRenderer(Func<ITextStyle> textStyleFactory) : base(textStyleFactory, s_fontFamily,
            s_fontSize, s_height, s_bottomTextPadding)
        { }
    }
}
