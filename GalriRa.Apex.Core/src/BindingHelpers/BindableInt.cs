/*
 * Wraps a single int in a MAUI bindable property that defaults to 0 and binds two-way unless a
 * binding says otherwise, so it can serve as a binding source or target.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.BindingHelpers;

public class BindableInt : BindableObject
{
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(
            nameof(Value),
            typeof(int),
            typeof(BindableInt),
            defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay);

    public int Value
    {
        get => (int)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }
}
