/*
 * Finds the scaling factor for a time by binary search over time ranges sorted in a SortedList,
 * and falls back to a default factor when no range contains the time. Compare classifies the time
 * as inside, after or before a range, and that result decides which half is searched next.
 */
using System;
using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    public class TimeRangeScalingFactorFinder : BinarySearchFinderBase, ITimeRangeScalingFactorFinder
    {
        private readonly double m_defaultScalingFactor;

        public TimeRangeScalingFactorFinder(double defaultScalingFactor = 1.0)
        {
            m_defaultScalingFactor = defaultScalingFactor;
        }

        public double FindScalingFactor(TimeSpan time, SortedList<ITimeRange, double> timeRangeScalingFactors)
        {
            if (timeRangeScalingFactors == null) throw new ArgumentNullException(nameof(timeRangeScalingFactors));

            int minimum = 0;
            int maximum = timeRangeScalingFactors.Count - 1;
            double scalingFactor = m_defaultScalingFactor;

            // The search is correct only if the list's comparer orders the ranges by time and the
            // ranges do not overlap.
            IList<ITimeRange> timeRanges = timeRangeScalingFactors.Keys;
            while (minimum <= maximum)
            {
                int median = GetMedian(minimum, maximum);
                ITimeRange timeRange = null;
                if (median >= 0)
                    timeRange = timeRanges[median];

                if (timeRange != null)
                {
                    int result = Compare(time, timeRange);
                    // The time lies inside this range, so its factor is used and the search stops.
                    if (result == Equal)
                    {
                        scalingFactor = timeRangeScalingFactors[timeRange];
                        break;
                    }

                    // A result below Equal means the time is before this range, so the search
                    // continues among earlier ranges. Otherwise it continues among later ranges.
                    if (result < Equal)
                        maximum = median - 1;
                    else
                        minimum = median + 1;
                }
            }

            // This is the default when the search ends without a match. For example, a time in the
            // gap between ranges [0s,5s] and [6s,9s] gets the default factor of 1.0 unless another
            // default was given.
            return scalingFactor;
        }

        private static int Compare(TimeSpan time, ITimeRange timeRange)
        {
            if (timeRange.IsWithinRange(time))
                return Equal;
            else if (time > timeRange.End)
                return After;
            else
                return Before;
        }
    }
}
