/*
 * Delegate creating a dialog option from its title and the command it runs.
 */
using Qualefen.Input;

namespace GalriRa.UI.Dialogs
{
    public delegate IDialogOption DialogOptionFactory(
        string title, ICommand command);
}
