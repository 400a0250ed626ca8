/*
 * Defines the lookup of a sub-range statistic comparison value requester, which returns an unnamed
 * success flag with the item as a ValueTask. ComparisonContextRepository uses the item only when
 * the flag is true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IStatisticComparisonRequesterRepository
    {
        ValueTask<(Boolean, IStatisticComparisonValueRequester)> TryGetSubRangeStatisticComparisonValueRequesterAsync(IStatisticComparisonConfiguration statisticComparisonConfiguration,
                                                                                                                      CancellationToken cancellationToken = default);
    }
}
