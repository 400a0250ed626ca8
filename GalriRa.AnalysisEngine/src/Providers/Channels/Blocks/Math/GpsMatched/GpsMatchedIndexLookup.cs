using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Caching;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched
{
    /// <summary>
    /// The <see cref="GpsMatchedIndexLookup"/> allows for fast lookup of a sample index given both a target sample
    /// time and the <see cref="ITimeRegion"/> during which it occurs.
    /// This is to avoid normal distance based look ups that occur at 100Hz (and so are considered valid forever) and
    /// be more cache friendly by instead resuming a closest-sample search from a known index.
    /// </summary>
    public class GpsMatchedIndexLookup : IGpsMatchedIndexLookup
    {
        /// <summary>
        /// Per time range, sample time mapped to a known index. The reverse comparer keeps the keys
        /// in descending order.
        /// </summary>
        private readonly IConcurrentEternalCache<ITimeRange, SortedList<TimeSpan, int>> m_timeRangeLookups;
        private readonly Comparer<TimeSpan> m_reverseComparer;

        public GpsMatchedIndexLookup(IConcurrentEternalCache<ITimeRange, SortedList<TimeSpan, int>> timeRangeLookupCache)
        {
            m_timeRangeLookups = timeRangeLookupCache ?? throw new ArgumentNullException(nameof(timeRangeLookupCache));
            var defaultTimeSpanComparer = Comparer<TimeSpan>.Default;
            m_reverseComparer = Comparer<TimeSpan>.Create((x, y) => defaultTimeSpanComparer.Compare(y, x));
        }

        /// <summary>
        /// Returns the start index for a lookup given a target time in the specified <paramref name="timeRange"/>.
        /// </summary>
        /// <param name="timeRange">The <see cref="ITimeRegion"/> for which we are searching.</param>
        /// <param name="targetTime">A target time within <paramref name="timeRange"/>. </param>
        /// <returns>The best index with which to start the closest-sample search.</returns>
        public int GetStartIndex(ITimeRange timeRange, TimeSpan targetTime)
        {
            // Note: we can not use the source sample block index as part of the lookup, as the source and
            // destination sample rate may be different.
            var timeRangeLookup = m_timeRangeLookups.GetOrAdd(timeRange, NewLookupList);
            var sourceSampleIndex = 0;
            // SortedList is not thread safe, so reads and writes on each list share a lock on the
            // list itself.
            lock (timeRangeLookup)
            {
                // With descending keys, the first key not after the target is the latest
                // registered time at or before it. The scan is linear in the number of entries.
                TimeSpan? bestTime = timeRangeLookup.Keys.Cast<TimeSpan?>().FirstOrDefault(k => IsRelevantKey(k, targetTime));
                // With no earlier entry, the search starts from index 0.
                if (bestTime.HasValue)
                {
                    sourceSampleIndex = timeRangeLookup[bestTime.Value];
                }
            }

            return sourceSampleIndex;
        }

        public void RegisterNewIndex(ITimeRange timeRange, TimeSpan sampleTime, int index)
        {
            var timeRangeLookup = m_timeRangeLookups.GetOrAdd(timeRange, NewLookupList);
            lock (timeRangeLookup)
            {
                // The indexer overwrites an existing time rather than throwing on a duplicate.
                timeRangeLookup[sampleTime] = index;
            }
        }

        private SortedList<TimeSpan, int> NewLookupList()
        {
            return new SortedList<TimeSpan, int>(m_reverseComparer);
        }

        /// <summary>
        /// A null key compares as false, so it is never chosen.
        /// </summary>
        internal static bool IsRelevantKey(TimeSpan? key, TimeSpan targetTime)
        {
            return key <= targetTime;
        }
    }
}
