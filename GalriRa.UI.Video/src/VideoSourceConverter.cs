/*
 * Converts strings, such as XAML attribute values, into video sources. Conversion to other types
 * is not supported, and null or whitespace input throws InvalidOperationException.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GalriRa.UI.Video;

public class VideoSourceConverter : TypeConverter
{
    private const string s_uriSchemeFile = "file";

    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
        sourceType == typeof(string);

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) => false;

    public override object ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        var str = value?.ToString();
        if (string.IsNullOrWhiteSpace(str))
        {
            throw new InvalidOperationException("Cannot convert null or whitespace to VideoSource");
        }

        IVideoSource videoSource;
        // An absolute URI whose scheme is not file becomes a UriVideoSource holding the normalized
        // URI text; anything else, such as "clips/intro.mp4" or a file URI, becomes a
        // ResourceVideoSource holding the original string.
        if (Uri.TryCreate(str, UriKind.Absolute, out var uri) && uri.Scheme != s_uriSchemeFile)
        {
            videoSource = new UriVideoSource { Source = uri.ToString() };
        }
        else
        {
            videoSource = new ResourceVideoSource { Source = str };
        }
        return videoSource;
    }

    public override object? ConvertTo(
        ITypeDescriptorContext? context,
        CultureInfo? culture,
        object? value,
        Type? destinationType) => throw new NotSupportedException();
}
