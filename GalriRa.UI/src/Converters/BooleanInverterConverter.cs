/*
 * Turns a boolean into its opposite for XAML bindings, in either direction.
 */
using System.Globalization;

namespace GalriRa.UI.Converters;

/// <summary>
/// Negates a boolean, both ways.
/// </summary>
public class BooleanInverterConverter : IValueConverter
{
    /// <summary>
    /// Anything but true, including null or a non-boolean, gives true.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}
