using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for pairing start and end events into timed regions.
    /// </summary>
    public interface IEventTimeRegionCalculator
    {
        /// <summary>
        /// Gets the regions between <paramref name="startEvents"/> and <paramref name="endEvents"/>.
        /// </summary>
        IEnumerable<(T startEvent, T endEvent, TimeSpan regionTime)> GetRegions<T>(IEnumerable<T> startEvents, IEnumerable<T> endEvents, Func<T, TimeSpan> selector);
    }
}
