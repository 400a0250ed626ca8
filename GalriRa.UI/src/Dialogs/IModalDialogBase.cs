/*
 * Shared modal dialog settings: a title, option buttons with their alignment, spacing and style,
 * overall layout and title styles, a Show flag, and an optional timeout.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;

namespace GalriRa.UI.Dialogs;

public interface IModalDialogBase
{
    LayoutOptions ButtonsHorizontalOptions { get; set; }
    double ButtonsSpacing { get; set; }
    Style? ButtonStyle { get; set; }
    IEnumerable<IDialogOption> DialogOptions { get; set; }
    Style? ModalDialogLayoutStyle { get; set; }
    bool Show { get; set; }
    string? Title { get; set; }
    Style? TitleLabelStyle { get; set; }
    Style Style { get; set; }
    TimeSpan? Timeout { get; set; }
}
