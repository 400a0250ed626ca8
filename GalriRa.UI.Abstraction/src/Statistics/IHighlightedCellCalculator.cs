/*
 * Works out, asynchronously and with cancellation, which cell in a set of single statistic cells
 * should be highlighted for a given time region collection.
 */
using Qualefen.TimeRegions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.Statistics
{
    public interface IHighlightedCellCalculator
    {
        Task<ISingleStatisticCell> CalculateAsync(
            IEnumerable<ISingleStatisticCell> cells,
            ITimeRegionCollection timeRegions,
            CancellationToken cancellationToken = default);
    }
}
