/*
 * Code-behind for a resource dictionary; the constructor loads its XAML-declared resources.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Themes.Default;

public partial class DefaultTheme : ResourceDictionary
{
    public DefaultTheme()
    {
        InitializeComponent();
    }
}
