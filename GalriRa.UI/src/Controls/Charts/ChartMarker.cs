namespace GalriRa.UI.Controls;

/// <summary>
/// A marker drawn from its template at a fraction of the chart's width.
/// </summary>
public class ChartMarker : BindableObject
{
    public double MarkerValue { get; set; }

    public DataTemplate Template { get; set; } = null!;
}
