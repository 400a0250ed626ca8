/*
 * Converts a DateTime into the span since midnight on 1 January 1970 by plain tick subtraction,
 * ignoring Kind; earlier dates give negative spans.
 */
using System;

namespace Qualefen.Extensions
{
    public static class DateTimeExtensions
    {
        // Midnight, Jan 1, 1970.
        private static readonly DateTime s_unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

        public static TimeSpan GetUnixTime(this DateTime dateTime)
        {
            return dateTime - s_unixEpoch;
        }
    }
}
