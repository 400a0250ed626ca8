/*
 * Delegate building a single-value statistics row. Unlike the range variant, it also takes the
 * calculator that picks the highlighted cell.
 */
using Qualefen.TimeRegions;
using System.Collections.Generic;

namespace GalriRa.UI.Statistics
{
    public delegate ISingleStatisticsRow SingleStatisticsRowFactory(
        string title,
        IEnumerable<ISingleStatisticCell> cells,
        IHighlightedCellCalculator highlightedCellCalculator,
        ITimeRegionCollection timeRegions,
        string stringFormat,
        string subTitle = null);
}
