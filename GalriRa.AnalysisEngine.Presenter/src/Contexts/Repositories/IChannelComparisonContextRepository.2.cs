using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
/// <summary>
/// Builds a comparison of one channel between two outing spans; the order of the span arguments
/// decides which side is primary and which is reference. The result is null when the comparison
/// cannot be loaded, so callers must check for null.
/// </summary>
public interface IChannelComparisonContextRepository
{
    /// <summary>
    /// Tries to load the channel comparison. 
    /// </summary>
    /// <param name="primaryOutingDataSpan"> The data context of the primary outing. </param>
    /// <param name="referenceOutingDataSpan"> The data context of the reference outing. </param>
    /// <param name="tag"> The channel tag. </param>
    /// <param name="unitTag"> The unit tag of the channel. </param>
    /// <param name="cancellationToken"> The cancellation token. </param>
    /// <returns> A channel comparison data context. </returns>
    Task<IChannelComparisonDataContext?> TryLoadChannelComparisonAsync(
        IOutingDataSpan primaryOutingDataSpan,
        IOutingDataSpan referenceOutingDataSpan,
        string tag,
        UnitTag unitTag,
        CancellationToken cancellationToken = default
    );
}
