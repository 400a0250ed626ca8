/*
 * Scales a TimeSpan by multiplying its tick count.
 */
using System;

namespace Qualefen.Extensions
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan Multiply(this TimeSpan timeSpan, long multiplier)
        {
            return TimeSpan.FromTicks(timeSpan.Ticks * multiplier);
        }

        public static TimeSpan Multiply(this TimeSpan timeSpan, double multiplier)
        {
            // The cast truncates toward zero; for example, 3 ticks times 0.5 gives 1 tick.
            return TimeSpan.FromTicks((long)(timeSpan.Ticks * multiplier));
        }
    }
}
