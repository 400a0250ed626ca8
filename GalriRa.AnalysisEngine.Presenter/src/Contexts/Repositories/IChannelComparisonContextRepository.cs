/*
 * Defines the contract for loading a channel comparison context for one tag between a primary and
 * a reference outing data span, with a unit tag and optional cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter.Contexts.Repositories
{
    public interface IChannelComparisonContextRepository
    {
        /// <summary>
        /// ComparisonContextRepository reports missing data or a failed lookup through a context
        /// with a null requester and false flags, and throws only for invalid arguments or
        /// unhandled lookup errors.
        /// </summary>
        Task<IChannelComparisonDataContext> TryLoadChannelComparisonAsync(IOutingDataSpan primaryOutingDataSpan,
                                                                          IOutingDataSpan referenceOutingDataSpan,
                                                                          String tag,
                                                                          UnitTag unitTag,
                                                                          CancellationToken cancellationToken = default);
    }
}
