using System.IO;
using Qualefen.Input;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

/// <summary>
/// Lets MP4 files be dropped on a view: a dropped path ending in .mp4 goes to
/// <see cref="Mp4FileDroppedCommand"/>. Platforms whose drops carry files rather than text hand
/// the path to <see cref="OnFileDropped"/> themselves.
/// </summary>
public class Mp4FileDragDropBehaviour : BindableObject, IMp4FileDragDropBehaviour
{
    public static readonly BindableProperty Mp4FileDroppedCommandProperty = BindableProperty.Create(
        nameof(Mp4FileDroppedCommand),
        typeof(ICommand<string>),
        typeof(Mp4FileDragDropBehaviour));

    private readonly DropGestureRecognizer m_dropGestureRecognizer = new() { AllowDrop = true };
    private bool m_isDisposed;

    public Mp4FileDragDropBehaviour(View dropView)
    {
        DropView = dropView;
        m_dropGestureRecognizer.Drop += DropGestureRecognizer_Drop;
        DropView.GestureRecognizers.Add(m_dropGestureRecognizer);
    }

    protected View DropView { get; }

    public ICommand<string> Mp4FileDroppedCommand
    {
        get => (ICommand<string>)GetValue(Mp4FileDroppedCommandProperty);
        set => SetValue(Mp4FileDroppedCommandProperty, value);
    }

    /// <summary>
    /// Returns false, doing nothing, for a file that is not an MP4 or when the command cannot run.
    /// </summary>
    protected bool OnFileDropped(string? filePath)
    {
        if (!string.Equals(Path.GetExtension(filePath), ".mp4", StringComparison.OrdinalIgnoreCase) ||
            Mp4FileDroppedCommand is not { } command ||
            !command.CanExecute(filePath))
        {
            return false;
        }

        command.Execute(filePath);
        return true;
    }

    private async void DropGestureRecognizer_Drop(object? sender, DropEventArgs e)
    {
        e.Handled = OnFileDropped(await e.Data.GetTextAsync());
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_dropGestureRecognizer.Drop -= DropGestureRecognizer_Drop;
            DropView.GestureRecognizers.Remove(m_dropGestureRecognizer);
        }
    }
}
