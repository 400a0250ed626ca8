namespace GalriRa.UI.Dialogs;

/// <summary>
/// An option of a modal text dialog; choosing it closes the dialog.
/// </summary>
public interface IModalTextDialogOption : IDialogOption
{
}
