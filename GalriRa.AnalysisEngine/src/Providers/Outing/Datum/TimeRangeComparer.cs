using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// Compares two <see cref="ITimeRange"/> instances based on their <see cref="ITimeRange.End"/> value
    /// </summary>
    /// <remarks>
    /// This is suitable for use with the SortedList dictionary type
    /// </remarks>
    public class TimeRangeComparer : ITimeRangeComparer
    {
        /// <summary>
        /// Orders ranges by End, with Start used to order ranges sharing an End. Nulls sort
        /// first.
        /// </summary>
        public int Compare(ITimeRange? x, ITimeRange? y)
        {
            var xIsNull = x == null;
            var yIsNull = y == null;

            // Null values are compared as less than non-empty or otherwise equal if both are null
            if (xIsNull && yIsNull)
            {
                return 0;
            }

            if (xIsNull)
            {
                return -1;
            }

            if (yIsNull)
            {
                return 1;
            }

            // If equal then its same
            if (x.Start == y.Start && x.End == y.End)
            {
                return 0;
            }

            // We only keep a single top level range, so use the range end to sort, then the start
            if (x.End > y.End)
            {
                return 1;
            }

            if (x.End == y.End)
            {
                return x.Start > y.Start ? 1 : -1;
            }

            return -1;
        }
    }
}
