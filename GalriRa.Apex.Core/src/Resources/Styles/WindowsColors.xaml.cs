#if WINDOWS
using Windows.UI.ViewManagement;
using Color = Microsoft.Maui.Graphics.Color;
#endif

namespace GalriRa.Apex.Core.Resources.Styles;

/// <summary>
/// Replacement for https://github.com/microsoftarchive/uwp-community-toolkit/blob/master/Microsoft.Toolkit.Uwp.UI/Styles/Colors.xaml
/// with windows 11 values
/// https://learn.microsoft.com/en-us/windows/apps/desktop/modernize/ui/apply-windows-themes#app-accent-color
/// https://learn.microsoft.com/en-us/windows/apps/design/style/color
/// </summary>
[ExcludeFromCodeCoverage]
public partial class WindowsColors : ResourceDictionary
{
    /// <summary>
    /// Loads the XAML palette, then adds the two accent text colours taken from the current Windows
    /// accent, so those keys exist alongside the fixed light and dark values.
    /// </summary>
    public WindowsColors()
    {
        InitializeComponent();
        // Must run after InitializeComponent; Add throws if a key is already present, so neither
        // accent key may also appear in the XAML.
        OverrideFallbacks();
    }

    /// <summary>
    /// quick and dirty, but this seems to be the most reliable way
    /// </summary>
    private void OverrideFallbacks()
    {
#if WINDOWS
        var settings = new UISettings();
        // Light mode uses the darker accent shade and dark mode the lighter one; the WinRT colour
        // string is reparsed into a MAUI colour.
        Add("AccentTextFillColorPrimaryLight", Color.Parse(settings.GetColorValue(UIColorType.AccentDark2).ToString()));
        Add("AccentTextFillColorPrimary", Color.Parse(settings.GetColorValue(UIColorType.AccentLight3).ToString()));
#else
        // Without the Windows accent setting, the shades of the default Windows accent colour.
        Add("AccentTextFillColorPrimaryLight", Microsoft.Maui.Graphics.Color.Parse("#FF003E92"));
        Add("AccentTextFillColorPrimary", Microsoft.Maui.Graphics.Color.Parse("#FF99EBFF"));
#endif
    }
}
