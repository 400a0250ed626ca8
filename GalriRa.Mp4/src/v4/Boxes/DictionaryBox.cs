/*
 * Turns a dictionary box's channel property list into channels, using the injected
 * IChannelPropertiesConverter for each entry. While doing so, it builds a map from each channel's
 * prefixed name to its numeric identifier.
 */
using System;
using System.Collections.Generic;
using GalriRa.Mp4.v4.Channels;
using System.Threading;

namespace GalriRa.Mp4.v4.Boxes
{
    using System.Diagnostics.CodeAnalysis;
    using GalriRa.DataAccess.Documents;

    [ExcludeFromCodeCoverage]
    public record DictionaryBox(
        IReadOnlyList<IChannelProperties> ChannelProperties)
    {
    }

    public class DictionaryBoxConverter : IDictionaryBoxConverter
    {
        private readonly IChannelPropertiesConverter m_channelPropertiesConverter;

        public DictionaryBoxConverter(IChannelPropertiesConverter channelPropertiesConverter)
        {
            m_channelPropertiesConverter = channelPropertiesConverter
                ?? throw new ArgumentNullException(nameof(channelPropertiesConverter));
        }

        public IEnumerable<IChannel> Convert(
            DictionaryBox box,
            out IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap,
            CancellationToken cancellationToken = default)
        {
            if (box == null)
            {
                throw new ArgumentNullException(nameof(box));
            }

            // Both collections are filled in one pass. A null ChannelProperties list gives an
            // empty channel list and an empty map instead of throwing.
            var identifierMap = new Dictionary<string, uint>();

            var channels = new List<IChannel>();

            if (box.ChannelProperties != null)
            {
                foreach (var properties in box.ChannelProperties)
                {
                    // This is checked before each entry. A cancellation part-way through throws,
                    // so the caller gets neither the partial list nor the map.
                    cancellationToken.ThrowIfCancellationRequested();

                    channels.Add(m_channelPropertiesConverter.ConvertTo(properties));

                    // The indexer assignment overwrites. If two entries share a prefixed name, the
                    // later identifier wins in the map, while both channels stay in the returned
                    // list.
                    identifierMap[Constants.CreatePrefixedChannel(properties.Name)] =
                        properties.Identifier;
                }
            }

            channelTagsToIdentifierMap = identifierMap;

            return channels;
        }
    }
}
