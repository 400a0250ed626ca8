/*
 * One titled statistics row with a subtitle, cells, a format string, a highlighted cell, and an
 * asynchronous initialisation step that can be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.Statistics
{
    public interface IStatisticsRow
    {
        string Title { get; }

        string SubTitle { get; }

        IEnumerable<IStatisticCell> Cells { get; }

        string StringFormat { get; }

        IStatisticCell HighlightedCell { get; }

        Task InitializeAsync(CancellationToken cancellationToken = default);
    }
}
