using Microsoft.Maui.Handlers;

namespace GalriRa.Apex.Core.Fonts
{
    using Microsoft.Maui;
    using Microsoft.UI.Xaml.Media;

    public static class SystemFontMapper
    {
        public static void ReplaceSystemFontMapping()
        {
            // Consolas labels get the platform font family set directly and bypass the normal
            // mapping. Every other label goes through the default MapFont.
            LabelHandler.Mapper.ReplaceMapping<ILabel, ILabelHandler>(nameof(ITextStyle.Font), (handler, view) =>
            {
                // HACK: For some reason, the V3 Toolkit on WinUI is ignoring the configured font family (probably because it's system-provided) and
                // ends up messing up our font mapping (IAppFontMapping.CurrentFontMap), which is wrappered around SystemFontMapper
                if (view.Font.Family == s_consolas)
                {
                    // Created lazily once and shared by all Consolas labels.
                    s_consolasFontFamily ??= new FontFamily(s_consolas);
                    handler.PlatformView.FontFamily = s_consolasFontFamily;
                    return;
                }
                LabelHandler.MapFont(handler, view);
            });
        }

        private const string s_consolas = "Consolas";
        private static FontFamily? s_consolasFontFamily;
    }
}
