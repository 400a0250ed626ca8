/*
 * Declares the factory that wraps a channel comparison result in a data context. It takes the tag,
 * a requester that may be null, and separate data flags for the primary and the reference span.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    /// <summary>
    /// ComparisonContextRepository passes a null requester when no requester was obtained, and in
    /// that case it passes false for both flags.
    /// </summary>
    public delegate IChannelComparisonDataContext ChannelComparisonDataContextFactory(String tag,
                                                                                      IChannelComparisonValueRequester? requester,
                                                                                      Boolean hasPrimaryChannelData,
                                                                                      Boolean hasReferenceChannelData);
}
