/*
 * Builds an observable time region collection from a given collection of regions.
 */
using Qualefen.Data;
using System.Collections.Generic;

namespace Qualefen.TimeRegions
{
    public delegate ITimeRegionCollection TimeRegionCollectionFactory(ICollection<ITimeRegion> list);
}
