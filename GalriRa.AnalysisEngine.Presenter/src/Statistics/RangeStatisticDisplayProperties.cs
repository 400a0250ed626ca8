/*
 * Holds display settings for a statistic shown as a minimum and maximum pair. The base constructor
 * takes the title, the unit flag and the channel metadata from the minimum descriptor. This
 * constructor then requires both descriptors to read the same source channel.
 */
using System;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter.Statistics
{
    public class RangeStatisticDisplayProperties : StatisticDisplayProperties, IRangeStatisticDisplayProperties
    {
        public RangeStatisticDisplayProperties(string title, [ValidatedNotNull] IMinStatisticDescriptor minimumDescriptor, IMaxStatisticDescriptor maximumDescriptor, IChannelStore channelStore, bool showUnit = false)
            : base(title, channelStore, minimumDescriptor, showUnit)
        {
            MinimumDescriptor = minimumDescriptor;
            MaximumDescriptor = maximumDescriptor.ThrowIfNull(nameof(maximumDescriptor));

            // The metadata was resolved from the minimum descriptor only, so a maximum read from a
            // different channel would be shown with the wrong channel's metadata and is rejected.
            if (minimumDescriptor.SourceChannelTag != maximumDescriptor.SourceChannelTag)
                throw new ArgumentException($"Must have the same {nameof(ISingleChannelStatisticDescriptor.SourceChannelTag)} as {nameof(maximumDescriptor)}.", nameof(minimumDescriptor));
        }

        public IMinStatisticDescriptor MinimumDescriptor { get; }
        public IMaxStatisticDescriptor MaximumDescriptor { get; }
    }
}
