/*
 * Code-behind whose constructor fills this MAUI resource dictionary from its XAML markup.
 */
namespace GalriRa.UI.Styles.Controls.Settings
{
	public partial class PillStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public PillStylesDictionary()
		{
			InitializeComponent();
		}
	}
}
