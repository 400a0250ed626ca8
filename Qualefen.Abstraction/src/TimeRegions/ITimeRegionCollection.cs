/*
 * Observable collection of time regions offering indexed access and lookup of the region at a
 * given time. Its fastest-lap and fastest-by-type queries return a success flag along with the
 * regions found.
 */
using Qualefen.Data;
using Qualefen.Services;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Qualefen.TimeRegions
{
    public interface ITimeRegionCollection : ICollection<ITimeRegion>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        ITimeRegion GetTimeRegionAt(System.TimeSpan timeSpan);

        ITimeRegion this[ int index ] { get; }

        (bool success, IEnumerable<ITimeRegion> laps) TryGetFastestLaps();
        (bool success, IEnumerable<ITimeRegion> corners) TryGetFastest( TimeRegionType type );
    }
}
