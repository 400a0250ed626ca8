/*
 * Binding surface of a MAUI bindable object, plus property change notification, so callers can
 * bind through an interface.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core;

public interface IBindableObject : INotifyPropertyChanged
{
    void SetBinding(BindableProperty targetProperty, BindingBase binding);
    object BindingContext { get; set; }
}
