using System.Diagnostics.CodeAnalysis;

using Microsoft.Maui.Storage;

using Qualefen.Threading;

namespace GalriRa.Apex.Core.Fonts
{
    using Microsoft.Maui;
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Graphics;

    [ExcludeFromCodeCoverage(Justification = "Tested through App")]
    public class FontRegistrar :
        Apps.Fonts.FontRegistrar
    {
        public FontRegistrar(IFontRegistrar mauiFontRegistrar, IDispatcher dispatcher)
        {
            m_mauiFontRegistrar = mauiFontRegistrar;
            m_dispatcher = dispatcher;
        }

        protected override string GetFontLocation(string font)
        {
            static string GetFont(IFontRegistrar fontRegistrar, string font) => fontRegistrar.GetFont(font);
            // A system font stands in for a font the application does not bundle here.
            if (s_systemFonts.TryGetValue(font, out var systemFont) && File.Exists(systemFont))
            {
                return systemFont;
            }

            // DispatchSynchronously blocks the calling thread until the main-thread lookup
            // returns.
            return DispatchSynchronously(() => GetFont(m_mauiFontRegistrar, font));
        }

        protected override Stream ReadFont(string fontLocation, string cachedFilePath)
        {
            // Only the file name of the cached path is used, and the async open is awaited
            // synchronously through Result.
            return FileSystem.Current.OpenAppPackageFileAsync(Path.GetFileName(cachedFilePath)).Result;
        }

        private T DispatchSynchronously<T>(Func<T> work)
        {
            // On the main thread the work runs inline. Blocking there on a dispatched call would
            // wait for a thread that cannot run it.
            return MainThread.IsMainThread ? work() : m_dispatcher.InvokeAsync(work).Result;
        }

        protected override string? GetFontCachedFilePath(string fontLocation)
        {
            const string prefix = "embedded://";

            // A font of the system is used where it is installed.
            if (Path.IsPathRooted(fontLocation))
            {
                // A rooted location resolves to itself when the file exists, and to null
                // otherwise.
                return File.Exists(fontLocation) ? fontLocation : null;
            }

            // The directory listing is read once and reused, so files added later are not seen.
            m_appRootFiles ??= new DirectoryInfo(AppContext.BaseDirectory).GetFiles();

            var cleanedFont = fontLocation.Substring(prefix.Length);
            return m_appRootFiles.FirstOrDefault(f => f.Name == cleanedFont)?.FullName;
        }

        /// <summary>
        /// Where the application's fonts are not bundled (Linux), the aliases map to the DejaVu
        /// fonts of the system (Debian fonts-dejavu-core), when installed.
        /// </summary>
        private static readonly Dictionary<string, string> s_systemFonts = new()
        {
            ["OpenSansRegular"] = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            ["OpenSansSemibold"] = "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf",
            ["gm_font_family_light"] = "/usr/share/fonts/truetype/dejavu/DejaVuSans-ExtraLight.ttf",
            ["gm_font_family_regular"] = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            ["gm_font_family_medium"] = "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf",
            ["gm_font_family_meltadex_zerv_light"] = "/usr/share/fonts/truetype/dejavu/DejaVuSansCondensed.ttf",
            ["gm_font_family_meltadex_zerv_regular"] = "/usr/share/fonts/truetype/dejavu/DejaVuSansCondensed.ttf",
            ["gm_font_family_meltadex_zerv_medium"] = "/usr/share/fonts/truetype/dejavu/DejaVuSansCondensed-Bold.ttf",
        };

        private readonly IFontRegistrar m_mauiFontRegistrar;
        private readonly IDispatcher m_dispatcher;
        /// <summary>
        /// Null until the first non-rooted lookup fills it.
        /// </summary>
        private FileInfo[]? m_appRootFiles;
    }
}
