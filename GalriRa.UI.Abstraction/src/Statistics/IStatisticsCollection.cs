/*
 * Statistics table: its rows together with a time region collection.
 */
using Qualefen.TimeRegions;
using System.Collections.Generic;

namespace GalriRa.UI.Statistics
{
    public interface IStatisticsCollection
    {
        ITimeRegionCollection TimeRegions { get; }

        IEnumerable<IStatisticsRow> Rows { get; }
    }
}
