/*
 * A named, typed time range that can be compared against, and sorted among, other regions.
 */
using Qualefen.Data;
using Qualefen.Services;
using System;

namespace Qualefen.TimeRegions
{
    public interface ITimeRegion : ITimeRange, IComparable<ITimeRegion>
    {
        string DisplayName { get; set; }
        TimeRegionType Type { get; set; }
    }
}
