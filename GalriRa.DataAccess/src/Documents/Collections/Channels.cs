/*
 * Holds channels keyed by Tag for one outing, in the same way as the bit-field collection.
 * TryGetChannelContainingData returns (true, channel) only when the tag is registered and the
 * outing reports data for it; otherwise it returns (false, null).
 */
using System.Collections.Generic;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class Channels : ConcurrentSubDocumentDictionary<string, IChannel>, IChannels
    {
        private readonly IOuting m_outing;

        public Channels(IOuting outing, IEnumerable<IChannel> channels = null)
        {
            m_outing = outing.ThrowIfNull(nameof(outing));

            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    // The first channel per tag wins. Later duplicates are skipped without notice,
                    // and null entries throw.
                    TryAdd(channel);
                }
            }
        }

        public (bool, IChannel) TryGetChannelContainingData(string channelTag)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            IChannel channel = null;

            if (TryGetValue(channelTag, out var internalChannel) && m_outing.ContainsChannelData(channelTag))
            {
                channel = internalChannel as IChannel;
            }

            return (channel != null, channel as IChannel);
        }

        protected override string ExtractKey([ValidatedNotNull]IChannel value)
        {
            return value.Tag;
        }
        
        bool IConcurrentSubDocumentDictionary<string, IChannel>.TryAdd(string key, IChannel subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
