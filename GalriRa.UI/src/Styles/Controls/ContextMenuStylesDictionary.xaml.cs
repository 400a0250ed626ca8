/*
 * Resource dictionary whose entries are declared in its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Styles.Controls
{
    public partial class ContextMenuStylesDictionary : ResourceDictionary
    {
        public ContextMenuStylesDictionary()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
