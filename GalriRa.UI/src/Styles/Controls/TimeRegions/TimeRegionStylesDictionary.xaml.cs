/*
 * Backs a MAUI resource dictionary whose XAML is compiled at build time rather than parsed at
 * runtime.
 */
namespace GalriRa.UI.Styles.Controls.TimeRegions;
[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute (global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class TimeRegionStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
	
	public TimeRegionStylesDictionary () 
	{
		// Fills this dictionary with the resources declared in its paired XAML; skipping it leaves
		// the dictionary empty.
		this.InitializeComponent ();
	}
}
