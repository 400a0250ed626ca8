/*
 * A MAUI resource dictionary whose entries come from its compiled XAML, loaded when the
 * constructor runs.
 */
namespace GalriRa.UI.Styles.Controls.Settings {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class SwitchableSettingsStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public SwitchableSettingsStylesDictionary() {
            // Skipping this call leaves the dictionary empty.
            this.InitializeComponent();
        }
    }
}
