/*
 * Adds body text and its label style to the modal dialog contract.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Dialogs;

public interface IModalTextDialog : IModalDialogBase
{
    Style? ContentLabelStyle { get; set; }
    string? ContentText { get; set; }
}
