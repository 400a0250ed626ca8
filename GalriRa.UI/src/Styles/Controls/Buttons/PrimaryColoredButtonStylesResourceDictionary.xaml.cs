/*
 * Backs a MAUI resource dictionary whose paired XAML is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryColoredButtonStylesResourceDictionary : ResourceDictionary
    {
        public PrimaryColoredButtonStylesResourceDictionary()
        {
            // Loads the XAML-defined resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
