/*
 * Tests two time ranges for overlap and throws ArgumentNullException if either is null. Only End
 * points are checked: the ranges overlap when one range's End lies within the other, as judged by
 * IsWithinRange.
 */
namespace GalriRa.DataAccess.Extensions
{
    using System;
    using Qualefen.Data;

    public static class TimeRangeExtensions
    {
        public static bool Intersects(this ITimeRange timeRange, ITimeRange other)
        {
            if (timeRange == null)
            {
                throw new ArgumentNullException(nameof(timeRange));
            }

            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return timeRange.IsWithinRange(other.End) || other.IsWithinRange(timeRange.End);
        }
    }
}
