/*
 * Contract for a disposable, showable modal progress overlay. It carries a progress value or an
 * indeterminate mode, an optional description, and a cancel command with its text. It also holds
 * colors, a style and a track animation duration.
 */
using Qualefen.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace GalriRa.UI.Controls;

public interface IModalProgressIndicator : IDisposable, IShowable
{
    ICommand? CancelCommand { get; set; }
    string? CancelText { get; set; }
    Color? CancelTextColor { get; set; }
    bool IsIndeterminate { get; set; }
    double Progress { get; set; }
    Color? ProgressColor { get; set; }
    string? ProgressDescription { get; set; }
    Color? ProgressDescriptionColor { get; set; }
    int TrackAnimationDuration { get; set; }
    Color? TrackBackgroundColor { get; set; }
    Color? TrackProgressColor { get; set; }
    Style? Style { get; set; }
}
