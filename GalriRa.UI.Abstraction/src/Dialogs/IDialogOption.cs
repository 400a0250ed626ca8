/*
 * A titled dialog choice paired with the command it triggers.
 */
using Qualefen.Input;

namespace GalriRa.UI.Dialogs
{
    public interface IDialogOption
    {
        string Title { get; }

        ICommand Command { get; }
    }
}
