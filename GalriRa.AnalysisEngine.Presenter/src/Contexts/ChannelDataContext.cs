/*
 * Pairs a channel tag and a single-channel value requester with a flag saying whether the channel
 * has data, which is true when the caller omits it.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;
using System;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public class ChannelDataContext : ChannelDataContextBase<IChannelValueRequester>, IChannelDataContext
    {
        [Obsolete("Instantiate via Autofac")]
        public ChannelDataContext(string tag, IChannelValueRequester requester, bool hasChannelData = true)
            : base(tag, requester)
        {
            HasChannelData = hasChannelData;
        }

        public bool HasChannelData { get; }
    }
}
