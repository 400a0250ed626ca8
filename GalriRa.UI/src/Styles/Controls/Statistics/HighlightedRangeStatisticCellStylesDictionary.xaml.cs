/*
 * Code-behind for a MAUI resource dictionary whose XAML is compiled at build time and loaded on
 * construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace GalriRa.UI.Styles.Controls.Statistics
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class HighlightedRangeStatisticCellStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public HighlightedRangeStatisticCellStylesDictionary()
        {
            // Entries declared in the paired XAML are added only by this generated call, so
            // skipping it leaves the dictionary empty.
            this.InitializeComponent();
        }
    }
}
