/*
 * Adds two string bindable properties to the highlighted statistic cell, a minimum and a maximum,
 * so a control template can show a range; the font size and text colour come from the base class.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Statistics;

public class HighlightedRangeStatisticCell : HighlightedStatisticCell
{
    public HighlightedRangeStatisticCell() : base()
    {

    }

    /// <summary>
    /// Both range properties default to null and flow one way from the source, so a template bound
    /// to them shows nothing until a value arrives.
    /// </summary>
    public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(
        nameof(MinimumValue),
        typeof(string),
        typeof(HighlightedRangeStatisticCell),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(
        nameof(MaximumValue),
        typeof(string),
        typeof(HighlightedRangeStatisticCell),
        null,
        BindingMode.OneWay);

    public string MinimumValue
    {
        get => (string)GetValue(MinimumValueProperty);
        set => SetValue(MinimumValueProperty, value);
    }

    public string MaximumValue
    {
        get => (string)GetValue(MaximumValueProperty);
        set => SetValue(MaximumValueProperty, value);
    }
}
