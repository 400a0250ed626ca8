using System.Diagnostics.CodeAnalysis;
using Qualefen.Input;

namespace GalriRa.UI.Controls;

/// <summary>
/// The shared command properties and click, press and release handling of button-like controls
/// (the library's own counterpart of MAUI's internal ButtonElement, on the Qualefen command).
/// </summary>
[ExcludeFromCodeCoverage]
internal static class ButtonElement
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(IButtonElement.Command), typeof(ICommand), typeof(IButtonElement), null,
        propertyChanging: CommandElement.OnCommandChanging, propertyChanged: CommandElement.OnCommandChanged);

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
        nameof(IButtonElement.CommandParameter), typeof(object), typeof(IButtonElement), null,
        propertyChanged: CommandElement.OnCommandParameterChanged);

    /// <summary>
    /// A disabled element ignores the click; otherwise the command runs, then Clicked is raised.
    /// </summary>
    public static void ElementClicked(VisualElement visualElement, IButtonElement buttonElement)
    {
        if (visualElement.IsEnabled)
        {
            buttonElement.Command?.Execute(buttonElement.CommandParameter);
            buttonElement.PropagateUpClicked();
        }
    }

    public static void ElementPressed(VisualElement visualElement, IButtonElement buttonElement, IChangableVisualStateElement stateElement)
    {
        if (visualElement.IsEnabled)
        {
            buttonElement.SetIsPressed(true);
            stateElement.ChangeVisualStateInternal();
            buttonElement.PropagateUpPressed();
        }
    }

    public static void ElementReleased(VisualElement visualElement, IButtonElement buttonElement, IChangableVisualStateElement stateElement)
    {
        if (visualElement.IsEnabled)
        {
            buttonElement.SetIsPressed(false);
            stateElement.ChangeVisualStateInternal();
            buttonElement.PropagateUpReleased();
        }
    }
}
