/*
 * Defines the contract for loading a sub-range statistic comparison context between a primary and
 * a reference outing data span, for a statistic descriptor and a unit tag.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Contexts.Repositories
{
    public interface ISubRangeStatisticComparisonContextRepository
    {
        /// <summary>
        /// In ComparisonContextRepository, a missing requester yields a context whose requester is
        /// null and whose two validity arguments are both false. Lookup exceptions are not caught.
        /// </summary>
        Task<IStatisticComparisonDataContext> TryLoadSubRangeStatisticComparisonAsync(IOutingDataSpan primaryOutingDataSpan,
                                                                                      IOutingDataSpan referenceOutingDataSpan,
                                                                                      IStatisticDescriptor statisticDescriptor,
                                                                                      UnitTag unitTag,
                                                                                      CancellationToken cancellationToken = default);
    }
}
