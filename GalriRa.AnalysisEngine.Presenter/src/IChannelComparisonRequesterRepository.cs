/*
 * Defines the lookup of a comparison value requester for a channel comparison configuration, which
 * returns a success flag together with the item. ComparisonContextRepository uses the item only
 * when success is true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelComparisonRequesterRepository
    {
        Task<(Boolean success, IChannelComparisonValueRequester item)> TryGetComparisonValueRequesterAsync(IChannelComparisonConfiguration channelComparisonConfiguration, 
                                                                                              CancellationToken cancellationToken = default);
    }
}
