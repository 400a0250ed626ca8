/*
 * Resource dictionary whose entries come from XAML compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AppColorsLightResourceDictionary : ResourceDictionary
{
	public AppColorsLightResourceDictionary()
	{
		// Fills the dictionary from its XAML.
		InitializeComponent();
	}
}
