/*
 * A sorted, observable collection of time regions in which no two regions may overlap or even
 * touch. The constructor and Add check each candidate against every existing region through
 * Overlaps. Lookups scan the regions in collection order: GetTimeRegionAt finds the region
 * covering a time, and TryGetFastest finds all regions of a type that share the shortest duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Collections;

namespace Qualefen.TimeRegions
{
    public class TimeRegionCollection : ObservableSortedCollection<ITimeRegion>, ITimeRegionCollection
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeRegionCollection() { }
        
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeRegionCollection(ICollection<ITimeRegion> list) : base(list)
        {
            // The list is already in the base collection at this point, so each region is checked
            // against all the others; the t != region test in Overlaps keeps a region from
            // matching itself.
            foreach(ITimeRegion region in this)
                if (Overlaps(region))
                    throw new ArgumentException("list contains overlapping regions");
        }
        
        public new void Add(ITimeRegion value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            
            if (Overlaps(value))
                throw new ArgumentException("value cannot overlap an existing time region");
            
            base.Add(value);
        }
        
        public ITimeRegion? GetTimeRegionAt(TimeSpan timeSpan)
            => this.FirstOrDefault(t => t.Start <= timeSpan && t.End >= timeSpan);

        public (bool success, IEnumerable<ITimeRegion>? laps) TryGetFastestLaps()
            => TryGetFastest(TimeRegionType.Lap);
        
        public (bool success, IEnumerable<ITimeRegion>? corners) TryGetFastest(TimeRegionType type)
        {
            TimeSpan Min(TimeSpan v0, TimeSpan v1)
                => v0 < v1 ? v0 : v1;
            
            Dictionary<TimeSpan, List<ITimeRegion>> dictionary = new();
            TimeSpan fastest = TimeSpan.MaxValue;
            foreach (ITimeRegion region in this.Where(region => region.Type == type))
            {
                TimeSpan duration = region.Duration;
                if (!dictionary.TryGetValue(duration, out List<ITimeRegion> list))
                {
                    list = new List<ITimeRegion>();
                    dictionary[duration] = list;
                }

                list.Add(region);
                fastest = Min(fastest, duration);
            }

            // Ties are kept: laps of 62s, 60s and 60s return both 60s laps. With no region of the
            // given type, fastest stays TimeSpan.MaxValue, the lookup misses and the result is
            // (false, null).
            return (dictionary.TryGetValue(fastest, out List<ITimeRegion> found), found);
        }
        
        /// <summary>
        /// Bounds are inclusive, so regions that only share an endpoint count as overlapping: with
        /// A from 0s to 10s, a region B from 10s to 20s has its Start of 10s inside A and is
        /// rejected.
        /// </summary>
        private bool Overlaps(ITimeRegion region)
            => this.Any(t =>
                t != region &&
                (region.Start >= t.Start && region.Start <= t.End ||
                region.End >= t.Start && region.End <= t.End ||
                region.Start <= t.Start && region.End >= t.End));
    }
}
