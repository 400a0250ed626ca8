/*
 * Describes how a single channel is presented as a data domain. It keeps the requested tag, always
 * offers the distance channel as the fallback, and takes its unit as the SI unit of the quantity
 * named in the channel store's metadata.
 */
using System;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Tags;
using Qualefen.Extensions;
using Qualefen.Services;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    public class ChannelDataDomainConfiguration : DataDomainConfiguration, IChannelDataDomainConfiguration
    {
        public ChannelDataDomainConfiguration(string channelTag, IChannelStore channelStore, IUnitsDatabaseService unitsDatabaseService)
        {
            channelStore.ThrowIfNull(nameof(channelStore));
            unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));

            this.Tag = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));

            // A tag with no metadata in the store has no quantity to take a unit from, so
            // construction fails instead of producing a configuration without a unit.
            if (channelStore.TryGetChannelMetadata(channelTag) is var (channelMetadataExists, channelMetadata)
                && channelMetadataExists)
            {
                this.UnitTag = unitsDatabaseService.GetSiUnit(channelMetadata.QuantityTag);
            }
            else
            {
                throw new NotSupportedException($"{channelTag} does not have an {nameof(IChannelMetadata)} defined in the {nameof(IChannelStore)}.");
            }
        }

        public string Tag { get; }

        public string FallbackTag => ChannelTags.Distance.Value;

        public override UnitTag UnitTag { get; }
    }
}
