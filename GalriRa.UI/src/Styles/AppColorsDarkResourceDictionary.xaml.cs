/*
 * Resource dictionary whose entries are defined in its paired XAML and compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ExcludeFromCodeCoverage]
    public partial class AppColorsDarkResourceDictionary : ResourceDictionary
    {
        public AppColorsDarkResourceDictionary()
        {
            // Loads the XAML-defined resources into this dictionary; without it the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
