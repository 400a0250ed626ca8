namespace GalriRa.Apex.Core.Themes.Default {
    /// <summary>
    /// Interaction logic for Colors.xaml
    /// </summary>
    public partial class Colors : global::Microsoft.Maui.Controls.ResourceDictionary {

        /// <summary>
        /// Loads Colors.xaml; its StaticResource keys must already be defined when this runs.
        /// </summary>
        public Colors() {
            this.InitializeComponent();
        }
    }
}
