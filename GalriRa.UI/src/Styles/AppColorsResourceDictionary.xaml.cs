/*
 * Reuses the light dictionary's resources under another type.
 */
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AppColorsResourceDictionary : AppColorsLightResourceDictionary
{
	/// <summary>
	/// Entries load in the base constructor.
	/// </summary>
	public AppColorsResourceDictionary()
	{
	}
}
