/*
 * Turns a duration into display text by clamping it to 0–599.99 seconds, then using a seconds-only
 * resource format under one minute and a minutes format otherwise.
 */
using System;
using System.Globalization;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public static class FormattedDurationHelper
{
    private static readonly TimeSpan s_maxDuration = TimeSpan.FromSeconds(599.99);

    public static string FormatTimeAccordingToDuration([ValidatedNotNull] TimeSpan duration)
    {
        ThrowHelper.ThrowIfNull(duration, nameof(duration));

        if (duration < TimeSpan.Zero)
        {
            duration = TimeSpan.Zero;
        }

        if (duration > s_maxDuration)
        {
            duration = s_maxDuration;
        }

        // Example: 75 seconds uses the minutes format, while 700 seconds is first clamped to
        // 599.99.
        if (duration.TotalSeconds < 60)
        {
            return duration.ToString(Resources.PerformanceTimer_TimeFormat_Seconds, CultureInfo.InvariantCulture);
        }

        return duration.ToString(Resources.PerformanceTimer_TimeFormat_Minutes, CultureInfo.InvariantCulture);
    }
}
