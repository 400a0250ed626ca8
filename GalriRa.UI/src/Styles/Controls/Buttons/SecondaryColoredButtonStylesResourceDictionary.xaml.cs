/*
 * Code-behind that loads the compiled XAML styles for secondary colored buttons when the
 * dictionary is constructed.
 */
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.Buttons;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SecondaryColoredButtonStylesResourceDictionary : ResourceDictionary
{
	public SecondaryColoredButtonStylesResourceDictionary()
	{
		InitializeComponent();
	}
}
