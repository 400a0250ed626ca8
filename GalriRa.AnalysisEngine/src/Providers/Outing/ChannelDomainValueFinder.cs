/*
 * Finds the two adjacent keys that bracket a value in an ordered dictionary, using a binary search
 * over key positions. One search maps a domain value to the timestamps on either side of it. The
 * other maps a timestamp to the domain value at the earlier or the later neighbouring key, chosen
 * by a selector. Both rely on enumeration order being ascending key order and return null when no
 * bracketing pair is found.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    public class ChannelDomainValueFinder : BinarySearchFinderBase, IChannelDomainValueFinder
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        public ChannelDomainValueFinder()
        {
        }

        /// <summary>
        /// Returns (previous key, its timestamp, next key, its timestamp) for the adjacent pair
        /// where previous &lt; domainValue &lt; next. Because both comparisons are strict, a value
        /// equal to a key, or at or beyond either end, yields null.
        /// </summary>
        public (double, TimeSpan, double, TimeSpan)? BinarySearchForPreviousAndNext(double domainValue,
            IReadOnlyDictionary<double, TimeSpan> domainValueToTimestamps)
        {
            if (domainValueToTimestamps == null)
            {
                throw new ArgumentNullException(nameof(domainValueToTimestamps));
            }

            // Fewer than two entries cannot form a pair, and the pivot-zero branch below reads
            // index 1.
            if (domainValueToTimestamps.Count < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(domainValueToTimestamps),
                    "Must have at least 2 entries.");
            }

            (double, TimeSpan, double, TimeSpan)? result = null;
            var keys = domainValueToTimestamps.Keys;

            var low = 0;
            var high = domainValueToTimestamps.Count - 1;

            while (low <= high)
            {
                var pivot = GetMedian(low, high);
                double current;
                double? previous;

                // Each pivot stands for the pair (pivot - 1, pivot). Pivot 0 has no predecessor,
                // so it is treated as the first pair (0, 1).
                if (pivot > 0)
                {
                    current = keys.ElementAt(pivot);
                    previous = keys.ElementAt(pivot - 1);
                }
                else
                {
                    current = keys.ElementAt(1);
                    previous = keys.ElementAt(0);
                }

                if (previous != null)
                {
                    var comparison = Compare(domainValue, current, previous.Value);

                    if (comparison == Equal)
                    {
                        result = (
                            previous.Value, domainValueToTimestamps[previous.Value],
                            current, domainValueToTimestamps[current]);
                        break;
                    }

                    // Before narrows the search to pairs left of the pivot; After moves it to
                    // pairs right of it.
                    if (comparison < Equal)
                    {
                        high = pivot - 1;
                    }
                    else
                    {
                        low = pivot + 1;
                    }
                }
            }

            return result;
        }

        public double? BinarySearchForNearestMinimumValue(TimeSpan timestamp,
            IReadOnlyDictionary<TimeSpan, double> timestampToDomainValues)
        {
            // min picks the earlier of the two bracketing timestamps, and the Maximum variant
            // picks the later one. The names refer to timestamp position, not to the size of the
            // domain value.
            return BinarySearchForNearest(timestamp, timestampToDomainValues, keys => keys.min);
        }

        public double? BinarySearchForNearestMaximumValue(TimeSpan timestamp,
            IReadOnlyDictionary<TimeSpan, double> timestampToDomainValues)
        {
            return BinarySearchForNearest(timestamp, timestampToDomainValues, keys => keys.max);
        }

        private static double? BinarySearchForNearest(TimeSpan timestamp,
            IReadOnlyDictionary<TimeSpan, double> timestampToDomainValues,
            Func<(TimeSpan min, TimeSpan max), TimeSpan> resultKeySelector)
        {
            if (timestampToDomainValues == null)
            {
                throw new ArgumentNullException(nameof(timestampToDomainValues));
            }

            if (timestampToDomainValues.Count < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(timestampToDomainValues),
                    "Must have at least 2 entries.");
            }

            double? result = null;
            var keys = timestampToDomainValues.Keys;

            var low = 0;
            var high = timestampToDomainValues.Count - 1;

            while (low <= high)
            {
                var pivot = GetMedian(low, high);
                TimeSpan current;
                TimeSpan? previous;

                if (pivot > 0)
                {
                    current = keys.ElementAt(pivot);
                    previous = keys.ElementAt(pivot - 1);
                }
                else
                {
                    current = keys.ElementAt(1);
                    previous = keys.ElementAt(0);
                }

                if (previous != null)
                {
                    var comparison = Compare(timestamp, current, previous.Value);

                    if (comparison == Equal)
                    {
                        // The selector receives the bracketing pair as (earlier, later) and
                        // chooses whose domain value is returned.
                        result = timestampToDomainValues[resultKeySelector((previous.Value, current))];
                        break;
                    }

                    if (comparison < Equal)
                    {
                        high = pivot - 1;
                    }
                    else
                    {
                        low = pivot + 1;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Equal means the value lies strictly between previous and current, and After means it is
        /// above both. Everything else, including a tie with either key, is Before. With previous
        /// 10 and current 20, a value of 15 gives Equal, 25 gives After, and 5 or 20 gives Before.
        /// </summary>
        private static int Compare(double domainValue, double current, double previous)
        {
            if (previous < domainValue && current > domainValue)
            {
                return Equal;
            }

            if (domainValue > previous && domainValue > current)
            {
                return After;
            }

            return Before;
        }

        /// <summary>
        /// Applies the same rules as the double overload, here to timestamps.
        /// </summary>
        internal static int Compare(TimeSpan timestamp, TimeSpan current, TimeSpan previous)
        {
            if (previous < timestamp && current > timestamp)
            {
                return Equal;
            }

            if (timestamp > previous && timestamp > current)
            {
                return After;
            }

            return Before;
        }
    }
}
