/*
 * Resource dictionary whose entries are declared in its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Styles.Dialogs
{
    public partial class ModalTextDialogStylesDictionary : ResourceDictionary
    {
        public ModalTextDialogStylesDictionary()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
