/*
 * Defines a generic channel data context that exposes a requester, a validity flag, a tag and a
 * data-presence flag. It also defines a single-value specialisation and the factory that builds
 * it.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    /// <summary>
    /// The class constraint lets a nullable reference type be the type argument, as
    /// IChannelComparisonDataContext does with its requester.
    /// </summary>
    public interface IChannelDataContext<TRequester>
        where TRequester : class
    {
        TRequester Requester { get; }
        Boolean IsValid { get; }
        String Tag { get; }
        Boolean HasChannelData { get; }
    }
    
    /// <summary>
    /// The context of one channel's single values.
    /// </summary>
    public interface IChannelDataContext : IChannelDataContext<IChannelValueRequester>
    {
    }

    /// <summary>
    /// The requester may be null, and hasChannelData defaults to true, so callers must pass false
    /// explicitly for a tag that has no data.
    /// </summary>
    public delegate IChannelDataContext ChannelDataContextFactory(String tag,
                                                                  IChannelValueRequester? requester,
                                                                  Boolean hasChannelData = true);
}
