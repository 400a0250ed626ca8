using Microsoft.Maui.Graphics;
using System.Globalization;
using GalriRa.UI.Controls;
using GalriRa.UI.Shapes;

namespace GalriRa.UI.Converters;

/// <summary>
/// Converts a chart item's value, a fraction of the bar, to its width in the parent, widened by
/// the overlap of the clip geometry so that neighbouring items meet under the clip.
/// </summary>
public class StackedBarItemViewValueConverter : IValueConverter
{
    private readonly VisualElement m_parent;
    private readonly ComplexGeometry? m_clip;

    public StackedBarItemViewValueConverter(VisualElement parent, ComplexGeometry? clip)
    {
        m_parent = parent;
        m_clip = clip;
    }

    /// <summary>
    /// How far each item reaches into the next one.
    /// </summary>
    public double Overlap => m_clip is IOverlappingClipGeometry overlapping
        ? overlapping.CalculateOverlap(new Size(m_parent.Width, m_parent.Height))
        : 0;

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => (value is double fraction ? fraction * Math.Max(m_parent.Width, 0) : 0) + Overlap;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
