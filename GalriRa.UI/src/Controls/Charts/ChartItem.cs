using GalriRa.UI.Shapes;

namespace GalriRa.UI.Controls;

/// <summary>
/// One item of a chart: its value, a fraction of the chart, its background and an optional clip.
/// </summary>
public class ChartItem : BindableObject
{
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(ChartItem));

    public static readonly BindableProperty ItemValueProperty = BindableProperty.Create(nameof(ItemValue), typeof(double), typeof(ChartItem), 0d);

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public double ItemValue
    {
        get => (double)GetValue(ItemValueProperty);
        set => SetValue(ItemValueProperty, value);
    }

    public ComplexGeometry? ComplexClip { get; set; }
}
