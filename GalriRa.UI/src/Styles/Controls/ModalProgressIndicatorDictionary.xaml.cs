/*
 * Backs a MAUI resource dictionary whose entries are declared in XAML compiled at build time.
 */
namespace GalriRa.UI.Styles.Controls;

using global::Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ModalProgressIndicatorDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public ModalProgressIndicatorDictionary()
	{
		// Loads the XAML-declared entries; without this call the dictionary stays empty.
		InitializeComponent();
	}
}
