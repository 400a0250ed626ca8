/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.Statistics;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StatisticsDescriptorStylesDictionary : ResourceDictionary
{
    public StatisticsDescriptorStylesDictionary() {
        // Loads the XAML-defined resources into this dictionary; without this call it stays empty.
        InitializeComponent();
    }
}
