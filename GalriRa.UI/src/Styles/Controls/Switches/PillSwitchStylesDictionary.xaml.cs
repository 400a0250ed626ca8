/*
 * Code-behind for a MAUI resource dictionary whose entries are declared in its paired XAML.
 */
namespace GalriRa.UI.Styles.Controls.Switches
{
    public partial class PillSwitchStylesDictionary : Microsoft.Maui.Controls.ResourceDictionary
    {
        public PillSwitchStylesDictionary()
        {
            // Loads the XAML-declared entries; until this runs, the dictionary is empty.
            InitializeComponent();
        }
    }
}
