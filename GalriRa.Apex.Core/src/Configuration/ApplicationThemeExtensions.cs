using GalriRa.Apex.Core.Themes;
using GalriRa.Apex.Core.Themes.Default;

namespace GalriRa.Apex.Core.Configuration;

public static class ApplicationThemeExtensions
{
    /// <summary>
    /// Merges the resources of the application's theme into its resources, once; a theme whose
    /// colours are already merged is left as it is.
    /// </summary>
    public static void LoadApplicationTheme(this Microsoft.Maui.Controls.Application application)
    {
        var mergedDictionaries = application.Resources.MergedDictionaries;
        if (mergedDictionaries.Any(d => d is DefaultTheme or Colors))
        {
            return;
        }

        var theme = (application as IThemedApp)?.AppTheme ?? Theme.Default;
        mergedDictionaries.Add(theme switch
        {
            Theme.Default => new DefaultTheme(),
            _ => throw new NotSupportedException($"Unknown theme {theme}.")
        });
    }
}
