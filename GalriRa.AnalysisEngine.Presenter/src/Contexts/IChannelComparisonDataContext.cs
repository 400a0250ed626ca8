/*
 * Extends the channel data context with a nullable comparison requester and separate channel-data
 * flags for the primary and the reference span.
 */
using System;
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public interface IChannelComparisonDataContext : IChannelDataContext<IChannelComparisonValueRequester?>
    {
        Boolean HasPrimaryChannelData { get; }
        Boolean HasReferenceChannelData { get; }
    }
}
