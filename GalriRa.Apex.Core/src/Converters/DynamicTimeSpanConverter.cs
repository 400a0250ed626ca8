/*
 * Formats a TimeSpan as text for MAUI bindings, using the converter parameter as a custom format
 * and adding an hours field only when a reference span has at least one hour. A single binding
 * uses the value as its own reference. A multi binding formats the first value by the hours of the
 * second. Missing or mistyped input yields null, and converting back throws.
 */
using System.Globalization;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Converters
{
    public class DynamicTimeSpanConverter : IValueConverter, IMultiValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not TimeSpan minorTimeSpan
                || parameter is not string baseFormat)
            {
                return null;
            }

            return FormatTimeSpan(minorTimeSpan, minorTimeSpan, baseFormat, culture);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
        {
            // The list pattern needs exactly two non-null elements, so any other count fails the
            // match.
            if (values is not [ { } minorTimeSpan, { } majorTimeSpan ]
                || minorTimeSpan is not TimeSpan minorSpan
                || majorTimeSpan is not TimeSpan majorSpan
                || parameter is not string baseFormat)
            {
                return null;
            }

            return FormatTimeSpan(minorSpan, majorSpan, baseFormat, culture);
        }

        public object?[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string FormatTimeSpan(TimeSpan minor, TimeSpan major, string baseFormat, CultureInfo culture)
        {
            // Hours is the 0–23 component, not TotalHours. With a major of 01:05:30 and
            // ClockFormat, a minor of 00:04:10 prints as "00:04:10". A major of exactly one day
            // adds no hours field.
            return minor.ToString(major.Hours >= 1
                ? s_hoursPrefix + baseFormat
                : baseFormat,
                culture);
        }

        public const string ClockFormat = @"mm\:ss";
        public const string TimerFormat = $"{ClockFormat}\\.ff";

        private const string s_hoursPrefix = @"hh\:";
    }
}
