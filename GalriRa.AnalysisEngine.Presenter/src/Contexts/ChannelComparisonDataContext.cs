/*
 * Holds a channel tag and a comparison requester, along with flags saying whether the primary and
 * reference channels have data.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public class ChannelComparisonDataContext : ChannelDataContextBase<IChannelComparisonValueRequester>, IChannelComparisonDataContext
    {
        public ChannelComparisonDataContext(string tag, IChannelComparisonValueRequester requester, bool hasPrimaryChannelData, bool hasReferenceChannelData)
            : base(tag, requester)
        {
            HasPrimaryChannelData = hasPrimaryChannelData;
            HasReferenceChannelData = hasReferenceChannelData;
            // Non-short-circuit AND of two bools, so the combined flag is true only when both
            // sides have data; for example, true and false gives false.
            HasChannelData = hasPrimaryChannelData & hasReferenceChannelData;
        }

        public bool HasPrimaryChannelData { get; }
        public bool HasReferenceChannelData { get; }
        public bool HasChannelData { get; }
    }
}
