/*
 * Change-notifying view that holds a data template, a view model and a binding context.
 */
using Microsoft.Maui.Controls;
using System.ComponentModel;

namespace GalriRa.UI.Presentation;

public interface IPagedView : INotifyPropertyChanged
{
    DataTemplate? Template { get; set; }
    object? ViewModel { get; set; }
    object? BindingContext { get; set; }
}
