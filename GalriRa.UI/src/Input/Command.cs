/*
 * Adapts the MAUI Command to the Qualefen ICommand, and the interface's ChangeCanExecute forwards
 * to MAUI's. The constructors are internal, so instances are built within this assembly, as
 * CommandFactory does.
 */
using Qualefen.Input;
using System;

namespace GalriRa.UI.Input;

public class Command : Microsoft.Maui.Controls.Command, ICommand
{
    internal Command(Action<object> execute) : base(execute)
    { }

    internal Command(Action execute) : base(execute)
    { }

    internal Command(Action<object> execute, Func<object, bool> canExecute) : base(execute, canExecute)
    { }

    internal Command(Action execute, Func<bool> canExecute) : base(execute, canExecute)
    { }

    void ICommand.ChangeCanExecute() => ChangeCanExecute();
}
