/*
 * Property-change callbacks keep a command element's CanExecuteChanged handler attached only to
 * its current command. The old command is unhooked during the change and the new one is hooked
 * afterwards, and a change of command or parameter makes the element re-query whether it can
 * execute.
 */
using System.Diagnostics.CodeAnalysis;
using Qualefen.Input;
using Qualefen.Extensions;

namespace GalriRa.UI;

/// <summary>
/// Manages the exposing of command executions via control events.
/// </summary>
[ExcludeFromCodeCoverage]
public static class CommandElement
{
    public static void OnCommandChanging(BindableObject bo, object o, object n)
    {
        ArgumentNullException.ThrowIfNull(bo, nameof(bo));

        var c = (GalriRa.UI.Controls.ICommandElement) bo;
        if (o is ICommand command)
        {
            command.CanExecuteChanged -= c.CanExecuteChanged;
        }
    }

    public static void OnCommandChanged(BindableObject bo, object o, object n)
    {
        ArgumentNullException.ThrowIfNull(bo, nameof(bo));

        var c = (GalriRa.UI.Controls.ICommandElement) bo;
        if (n is ICommand command)
        {
            command.CanExecuteChanged += c.CanExecuteChanged;
        }

        // Called directly so the element re-queries even when the new value is null or not a
        // command.
        c.CanExecuteChanged(bo, EventArgs.Empty);
    }

    public static void OnCommandParameterChanged(BindableObject bo, object o, object n)
    {
        ArgumentNullException.ThrowIfNull(bo, nameof(bo));

        var c = (GalriRa.UI.Controls.ICommandElement) bo;
        c.CanExecuteChanged(bo, EventArgs.Empty);
    }

    /// <summary>
    /// When the element or command is null, the result is null, and null != false is true, so such
    /// cases count as executable.
    /// </summary>
    public static bool GetCanExecute(GalriRa.UI.Controls.ICommandElement commandElement) => commandElement?.Command?.CanExecute(commandElement.CommandParameter) != false;
}
