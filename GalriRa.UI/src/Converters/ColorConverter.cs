/*
 * Makes colour values parse from XAML by handing every conversion, in both directions, to one
 * shared ColorTypeConverter from Microsoft.Maui.Graphics.
 */
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Graphics.Converters;

namespace GalriRa.UI.Converters;

/// <summary>
/// Converts XAML strings (hex, rgb(), hsl() and colour names) to a <see cref="Microsoft.Maui.Graphics.Color"/>.
/// </summary>
public class ColorConverter : TypeConverter
{
    private static readonly ColorTypeConverter s_converter = new();

    /// <summary>
    /// Only string is reported as a source type, and again below as a target type.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) => destinationType == typeof(string);

    /// <summary>
    /// How a string is parsed, and what a bad string gives, is left to the shared converter.
    /// </summary>
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        => s_converter.ConvertFrom(context, culture, value);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        => s_converter.ConvertTo(context, culture, value, destinationType);
}
