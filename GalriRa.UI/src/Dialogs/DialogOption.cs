/*
 * Holds a dialog choice's title and command. Construction rejects a null or whitespace title and a
 * null command.
 */
using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Dialogs;

public class DialogOption : IDialogOption
{
    public DialogOption(string title, ICommand command)
    {
        Title = title.ThrowIfNullOrWhiteSpace();
        Command = command.ThrowIfNull();
    }

    public string Title { get; }    
    public ICommand Command { get; }
}
