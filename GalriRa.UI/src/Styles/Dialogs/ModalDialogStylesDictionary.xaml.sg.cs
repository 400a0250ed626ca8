/*
 * A MAUI resource dictionary whose XAML is compiled at build time instead of parsed at runtime.
 */
namespace GalriRa.UI.Styles.Dialogs
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class ModalDialogStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public ModalDialogStylesDictionary()
		{
			// Fills the dictionary from its XAML; without this call it stays empty.
			InitializeComponent();
		}
	}
}
