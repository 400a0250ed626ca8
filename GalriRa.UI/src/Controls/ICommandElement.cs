/*
 * Exposes a command and its parameter, plus a handler whose signature matches EventHandler for
 * can-execute changes.
 */
using Qualefen.Input;
using System;

namespace GalriRa.UI.Controls;

public interface ICommandElement
{
    ICommand? Command { get; }
    object? CommandParameter { get; }
    void CanExecuteChanged(object? sender, EventArgs e);
}
