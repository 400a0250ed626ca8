/*
 * Delegate building a range statistics row from a title, range cells, time regions and a format
 * string; the subtitle is optional.
 */
using Qualefen.TimeRegions;
using System.Collections.Generic;

namespace GalriRa.UI.Statistics
{
    public delegate IRangeStatisticsRow RangeStatisticsRowFactory(
        string title,
        IEnumerable<IRangeStatisticCell> cells,
        ITimeRegionCollection timeRegions,
        string stringFormat,
        string subTitle = null);
}
