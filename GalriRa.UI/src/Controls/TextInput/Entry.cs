/*
 * Single-line entry that forwards its Completed and TextChanged events to two bindable commands,
 * each receiving the relevant text. Handlers are attached in the constructor and detached once by
 * Dispose. A handler fetches its command at event time, skips it when null, and runs it only if
 * CanExecute with the same string returns true.
 */
using Microsoft.Maui.Controls;
using System;
using System.Runtime.CompilerServices;
using Qualefen.Input;

namespace GalriRa.UI.Controls.TextInput;

/// <summary>
/// An Entry control for single-line input.
/// </summary>
public class Entry : Microsoft.Maui.Controls.Entry, IDisposable
{
    #region Fields
    public static readonly BindableProperty CommittedCommandProperty = BindableProperty.Create(
        nameof(CommittedCommand),
        typeof(ICommand<string>),
        typeof(Entry),
        null,
        BindingMode.OneWay);
    
    public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(
        nameof(TextChangedCommand),
        typeof(ICommand<string>),
        typeof(Entry),
        null,
        BindingMode.OneWay);

    /// <summary>
    /// Starts false; flips to true on the first disposing call to stop a second unsubscribe.
    /// </summary>
    private bool m_isDisposed;
    #endregion

    #region Constructor
    public Entry() : base()
    {
        Completed   += Entry_Completed;
        TextChanged += Entry_TextChanged;
    }
    #endregion

    #region Dispose pattern
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The guard makes a repeated Dispose a no-op and ignores calls where disposing is false.
        if (!m_isDisposed & disposing)
        {
            m_isDisposed = true;
            Completed -= Entry_Completed;
            TextChanged -= Entry_TextChanged;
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
    private void Entry_Completed(object? sender, EventArgs e)
    {
        // Sends the whole Text at the moment the user completes input, for example on pressing
        // return.
        var newValue = Text;
        // The command is read into a local so the instance checked by CanExecute is the one
        // executed.
        var committedCommand = CommittedCommand;
        if (committedCommand is not null && committedCommand.CanExecute(newValue))
        {
            committedCommand.Execute(newValue);
        }
    }

    private void Entry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        var textChangedCommand = TextChangedCommand;
        // Passes NewTextValue from the event, the text after this edit, rather than reading Text
        // again.
        if (textChangedCommand is not null && textChangedCommand.CanExecute(e.NewTextValue))
        {
            textChangedCommand.Execute(e.NewTextValue);
        }
    }
    #endregion
}
