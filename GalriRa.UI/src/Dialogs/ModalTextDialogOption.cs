using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Dialogs;

/// <summary>
/// An option of a modal text dialog: its command closes the dialog, then runs the optional action.
/// </summary>
public class ModalTextDialogOption : IModalTextDialogOption
{
    private readonly IModalTextDialog m_modalTextDialog;
    private readonly Action? m_action;

    /// <summary>
    /// Throws on a blank title or a null dialog.
    /// </summary>
    public ModalTextDialogOption(string title, IModalTextDialog modalTextDialog, Action? action = null)
    {
        Title = title.ThrowIfNullOrWhiteSpace();
        m_modalTextDialog = modalTextDialog.ThrowIfNull();
        m_action = action;
        Command = new GalriRa.UI.Input.Command(Execute);
    }

    public string Title { get; }

    public ICommand Command { get; }

    private void Execute()
    {
        m_modalTextDialog.Show = false;
        m_action?.Invoke();
    }
}
