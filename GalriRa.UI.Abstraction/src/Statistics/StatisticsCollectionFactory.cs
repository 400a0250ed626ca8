/*
 * Delegate assembling a statistics collection from time regions and rows.
 */
using Qualefen.TimeRegions;
using System.Collections.Generic;

namespace GalriRa.UI.Statistics
{
    public delegate IStatisticsCollection StatisticsCollectionFactory(
        ITimeRegionCollection timeRegions,
        IEnumerable<IStatisticsRow> rows
    );
}
