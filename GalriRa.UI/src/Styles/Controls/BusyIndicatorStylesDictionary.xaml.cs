/*
 * Resource dictionary whose styles are declared in its paired XAML; the attribute keeps it out of
 * coverage reports.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Styles.Controls
{
    [ExcludeFromCodeCoverage]
    public partial class BusyIndicatorStylesDictionary : ResourceDictionary
    {
        public BusyIndicatorStylesDictionary()
        {
            // Fills this dictionary with the XAML-declared entries.
            InitializeComponent();
        }
    }
}
