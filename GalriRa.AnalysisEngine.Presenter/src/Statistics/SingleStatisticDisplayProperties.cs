/*
 * Display settings for a statistic drawn from one channel. The base constructor validates the
 * title and the descriptor and loads the channel metadata, and this class keeps the descriptor.
 */
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter.Statistics
{
    public class SingleStatisticDisplayProperties : StatisticDisplayProperties, ISingleStatisticDisplayProperties
    {
        public SingleStatisticDisplayProperties(string title, [ValidatedNotNull] ISingleChannelStatisticDescriptor descriptor, IChannelStore channelStore, bool showUnit = false)
            : base(title, channelStore, descriptor, showUnit)
        {
            Descriptor = descriptor;
        }

        public ISingleChannelStatisticDescriptor Descriptor { get; }
    }
}
