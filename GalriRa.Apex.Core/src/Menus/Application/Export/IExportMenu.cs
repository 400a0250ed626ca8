/*
 * Declares a bindable command slot for exporting video. The static BindableProperty is the key
 * implementers pass to GetValue and SetValue, defaulting to null and binding one-way.
 */
using Microsoft.Maui.Controls;

using Qualefen.Input;

namespace GalriRa.Apex.Core.Menus.Application.Export;

public interface IExportMenu : IBindableObject
{
    public static readonly BindableProperty ExportVideoCommandProperty
        = BindableProperty.Create(
            nameof(ExportVideoCommand),
            typeof(ICommand),
            typeof(IExportMenu),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    ICommand ExportVideoCommand { get; set; }
}
