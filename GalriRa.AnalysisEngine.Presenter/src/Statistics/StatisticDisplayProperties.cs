/*
 * Common base for statistic display settings. It rejects a null store, a null descriptor or a
 * blank title, and copies the descriptor's source channel tag. It then looks up that channel's
 * metadata in the store and throws NotSupportedException when none is defined, so a constructed
 * instance always carries metadata.
 */
using System;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter.Statistics
{
    public abstract class StatisticDisplayProperties : IStatisticDisplayProperties
    {
        protected StatisticDisplayProperties(string title, IChannelStore channelStore, ISingleChannelStatisticDescriptor singleChannelStatisticDescriptor, bool showUnit = false)
        {
            channelStore.ThrowIfNull(nameof(channelStore));
            singleChannelStatisticDescriptor.ThrowIfNull(nameof(singleChannelStatisticDescriptor));

            Title = title.ThrowIfNullOrWhiteSpace(nameof(title));
            ShowUnit = showUnit;

            SourceChannelTag = singleChannelStatisticDescriptor.SourceChannelTag;

            // The null-forgiving assignment relies on a true flag from TryGetChannelMetadata
            // coming with a non-null metadata value.
            var (canGetChannelMetadata, channelMetadata) = channelStore.TryGetChannelMetadata(singleChannelStatisticDescriptor.SourceChannelTag);
            if (canGetChannelMetadata)
                ChannelMetadata = channelMetadata!;
            else
                throw new NotSupportedException($"{SourceChannelTag} does not have an {nameof(IChannelMetadata)} defined in the {nameof(IChannelStore)}.");
        }

        public string Title { get; }

        public bool ShowUnit { get; }

        public IChannelMetadata ChannelMetadata { get; }
        public string SourceChannelTag { get; }
    }
}
