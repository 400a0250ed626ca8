/*
 * Adds one string bindable property, the current value, to the highlighted statistic cell; it
 * defaults to null, binds one way, and inherits font size and text colour.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Statistics;

public class HighlightedSingleStatisticCell : HighlightedStatisticCell
{
    public HighlightedSingleStatisticCell() : base()
    {
    }

    public static readonly BindableProperty CurrentValueProperty = BindableProperty.Create(
        nameof(CurrentValue),
        typeof(string),
        typeof(HighlightedSingleStatisticCell),
        null,
        BindingMode.OneWay);

    public string CurrentValue
    {
        get => (string)GetValue(CurrentValueProperty);
        set => SetValue(CurrentValueProperty, value);
    }
}
