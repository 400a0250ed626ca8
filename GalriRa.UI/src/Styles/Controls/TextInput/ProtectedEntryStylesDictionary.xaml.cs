/*
 * Code-behind for a MAUI resource dictionary whose entries are defined in paired XAML.
 */
namespace GalriRa.UI.Styles.Controls.TextInput {
    public partial class ProtectedEntryStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public ProtectedEntryStylesDictionary() {
            // Without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
