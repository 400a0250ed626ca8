using System.Globalization;

namespace GalriRa.UI.Converters;

/// <summary>
/// Formats a time span with the format given as parameter, or else by its length: days, hours, or
/// minutes, seconds and hundredths. Null stays null.
/// </summary>
public class TimeSpanToStringConverter : IValueConverter
{
    internal const string DaysFormat = @"d\.hh\:mm\:ss";
    internal const string HoursFormat = @"h\:mm\:ss";
    internal const string DefaultFormat = @"m\:ss\.ff";

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is TimeSpan timeSpan
            ? timeSpan.ToString(parameter as string ?? (timeSpan.Days > 0 ? DaysFormat : timeSpan.Hours > 0 ? HoursFormat : DefaultFormat), culture)
            : null;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
