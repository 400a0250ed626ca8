/*
 * Abstract templated-view base that holds the font size and text colour shared by the single-value
 * and range statistic cells, so their control templates can bind to one set of styling properties.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Statistics;

public abstract class HighlightedStatisticCell : TemplatedView
{
    protected HighlightedStatisticCell() : base()
    {
    }

    /// <summary>
    /// Falls back to 6 when nothing sets or binds it.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
        nameof(FontSize),
        typeof(double),
        typeof(HighlightedStatisticCell),
        6d,
        BindingMode.OneWay);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor),
        typeof(Color),
        typeof(HighlightedStatisticCell),
        Colors.Black,
        BindingMode.OneWay);

    /// <summary>
    /// The converter lets XAML give a named size as well as a number.
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    /// <summary>
    /// Defaults to black when unset.
    /// </summary>
    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }
}
