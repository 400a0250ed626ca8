using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;

/// <summary>
/// A contract for a repository of data contexts that represent the comparison of the data contexts of two outings.
/// </summary>
public interface ISubRangeStatisticComparisonContextRepository
{
    /// <summary>
    /// Tries to load the sub-range statistic comparison.
    /// </summary>
    /// <param name="primaryOutingDataSpan"> An outing of the high priority. </param>  
    /// <param name="referenceOutingDataSpan"> An outing that provides reference data. </param>  
    /// <param name="statisticDescriptor"> A statistic descriptor of channel values. </param>  
    /// <param name="unitTag"> An unit tag of a channel. </param>
    /// <param name="cancellationToken"> A cancellation token. </param>
    /// <returns> An `IStatisticComparisonDataContext`. </returns>
    Task<IStatisticComparisonDataContext?> TryLoadSubRangeStatisticComparisonAsync(
        IOutingDataSpan primaryOutingDataSpan,
        IOutingDataSpan referenceOutingDataSpan,
        IStatisticDescriptor statisticDescriptor,
        UnitTag unitTag,
        CancellationToken cancellationToken = default
    );
}
