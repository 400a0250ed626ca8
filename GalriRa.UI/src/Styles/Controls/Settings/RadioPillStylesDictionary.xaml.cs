/*
 * Code-behind that loads this XAML-declared resource dictionary's entries when constructed.
 */
namespace GalriRa.UI.Styles.Controls.Settings
{
	public partial class RadioPillStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public RadioPillStylesDictionary()
		{
			InitializeComponent();
		}
	}
}
