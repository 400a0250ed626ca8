/*
 * Multi-line editor that turns its own Completed and TextChanged events into calls on two bindable
 * commands, so a view model can react to input without code-behind. The constructor subscribes
 * both handlers and Dispose removes them. Each handler reads the command when the event fires,
 * asks CanExecute with the text and executes only if that returns true; a null command is simply
 * skipped.
 */
using Microsoft.Maui.Controls;
using System;
using System.Runtime.CompilerServices;
using Qualefen.Input;
using Qualefen.Threading;
using Qualefen.Extensions;

namespace GalriRa.UI.Controls.TextInput;

/// <summary>
/// An Editor control for multiple-lines input.
/// </summary>
public class Editor : Microsoft.Maui.Controls.Editor, IDisposable
{
    #region Fields
    public static readonly BindableProperty CommittedCommandProperty = BindableProperty.Create(
        nameof(CommittedCommand),
        typeof(ICommand<string>),
        typeof(Editor),
        null,
        BindingMode.OneWay);
    
    public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(
        nameof(TextChangedCommand),
        typeof(ICommand<string>),
        typeof(Editor),
        null,
        BindingMode.OneWay);

    /// <summary>
    /// Set on the first disposing call so the handlers are unsubscribed only once.
    /// </summary>
    private bool m_isDisposed = false;
    #endregion

    #region Constructor
    public Editor() : base()
    {
        Completed += Editor_Completed;
        TextChanged += Editor_TextChanged;
    }
    #endregion

    #region Dispose pattern
    public void Dispose()
    {
        // Passes true so the handlers are actually detached; the guard in the overload ignores
        // calls with false.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Only the first call with disposing true unsubscribes; every later call, and any call
        // with false, does nothing.
        if (!m_isDisposed & disposing)
        {
            m_isDisposed = true;
            Completed -= Editor_Completed;
            TextChanged -= Editor_TextChanged;
        }
    }
    #endregion


    #region Commands
    public ICommand<string>? CommittedCommand
    {
        get => (ICommand<string>?)GetValue(CommittedCommandProperty);
        set => SetValue(CommittedCommandProperty, value);
    }

    public ICommand<string>? TextChangedCommand
    {
        get => (ICommand<string>?)GetValue(TextChangedCommandProperty);
        set => SetValue(TextChangedCommandProperty, value);
    }
    #endregion

    #region Private methods
    private void Editor_Completed(object? sender, EventArgs e)
    {
        // Commits the full Text as it stands when editing completes, not the last change.
        var newValue = Text;
        // Reading the bindable property once into a local keeps the same command for both the
        // CanExecute check and Execute.
        var committedCommand = CommittedCommand;
        if (committedCommand is not null && committedCommand.CanExecute(newValue))
        {
            committedCommand.Execute(newValue);
        }
    }

    private void Editor_TextChanged(object? sender, TextChangedEventArgs e)
    {
        var textChangedCommand = TextChangedCommand;
        // Uses the new value carried by the event arguments, so the command sees exactly the text
        // this change produced.
        if (textChangedCommand is not null && textChangedCommand.CanExecute(e.NewTextValue))
        {
            textChangedCommand.Execute(e.NewTextValue);
        }
    }
    #endregion
}
