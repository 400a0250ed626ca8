/*
 * Formats a TimeSpan as whole minutes, two-digit seconds and a fraction of a second with a chosen
 * number of digits. It uses the current culture's time and decimal separators.
 */
using System;
using System.Globalization;
using System.Text;

namespace GalriRa.UI.Extensions;

public static class TimeRegionExtensions
{
    /// <summary>
    /// After brace unescaping, the template reads {{0:D1}}, separator, {{1:D2}}, separator,
    /// {{2:D{0}}}. The first format pass inserts the precision and the second fills in the values.
    /// The separators are fixed from CurrentCulture when the type initialises.
    /// </summary>
    private static readonly string s_timeSpanMinutesAndSecondsFormatString
        = $"{{{{0:D{1}}}}}{CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator}{{{{1:D2}}}}{CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}{{{{2:D{{0}}}}}}";

    private static readonly CompositeFormat s_compositeFormat = CompositeFormat.Parse(s_timeSpanMinutesAndSecondsFormatString);

    public static string ToMinutesAndSecondsString(this TimeSpan timeSpan, int precision = 2)
    {
        var timeSpanFormatStr = string.Format(CultureInfo.InvariantCulture, s_compositeFormat, precision);
        var seconds = timeSpan.GetPartSeconds(precision);

        return string.Format(
            CultureInfo.InvariantCulture,
            timeSpanFormatStr,
            (int)timeSpan.TotalMinutes,
            timeSpan.Seconds,
            seconds);
    }

    private static int GetPartSeconds(this TimeSpan timeSpan, int precision)
    {
        var factor = (int)Math.Pow(10, precision);
        var unit = TimeSpan.TicksPerSecond / factor;
        // With precision 2, the unit is 100,000 ticks. So 65.25 seconds is 652,500,000 ticks,
        // which rounds to 6525, and modulo 100 gives 25, printed as 1:05.25.
        var seconds = (int)Math.Round(1.0 * timeSpan.Ticks / unit) % factor;
        return seconds;
    }
}
