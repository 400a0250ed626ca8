/*
 * Defines a MAUI resource dictionary whose entries come from build-time compiled XAML, loaded when
 * an instance is constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.Switches;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class TextSwitchStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
	
	public TextSwitchStylesDictionary() {
		// Fills the dictionary from its compiled XAML; without this call the dictionary holds no
		// entries.
		this.InitializeComponent();
	}
}
