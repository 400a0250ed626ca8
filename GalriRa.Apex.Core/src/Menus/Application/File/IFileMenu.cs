/*
 * Declares the two bindable command properties a File menu exposes for opening and closing an
 * outing. Both default to null and bind one-way, and the static fields are the storage keys
 * implementers pass to GetValue and SetValue.
 */
using Microsoft.Maui.Controls;

using Qualefen.Input;

namespace GalriRa.Apex.Core.Menus.Application.File;

public interface IFileMenu : IBindableObject
{
    public static readonly BindableProperty OpenOutingCommandProperty
        = BindableProperty.Create(
            nameof(OpenOutingCommand),
            typeof(ICommand),
            typeof(IFileMenu),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty CloseOutingCommandProperty
        = BindableProperty.Create(
            nameof(CloseOutingCommand),
            typeof(ICommand),
            typeof(IFileMenu),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    ICommand OpenOutingCommand { get; set; }

    ICommand CloseOutingCommand { get; set; }
}
