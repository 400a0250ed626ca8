/*
 * Holds bit-field channels keyed by their Tag in a concurrent dictionary tied to one outing. A
 * lookup succeeds only when the tag is present here and the outing also reports data for it, so a
 * registered channel without data is reported as absent.
 */
using System.Collections.Generic;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class BitFieldChannels : ConcurrentSubDocumentDictionary<string, IBitFieldChannel>, IBitFieldChannels
    {
        private readonly IOuting m_outing;

        public BitFieldChannels(IOuting outing, IEnumerable<IBitFieldChannel> channels = null)
        {
            m_outing = outing.ThrowIfNull(nameof(outing));

            if (channels != null)
            {
                foreach (var bitFieldChannel in channels)
                {
                    // Duplicate tags are not overwritten: the first channel with a given tag stays
                    // and later ones are dropped. A null entry throws ArgumentNullException.
                    TryAdd(bitFieldChannel);
                }
            }
        }

        public (bool, IBitFieldChannel) TryGetChannelContainingData(string bitFieldChannelTag)
        {
            bitFieldChannelTag.ThrowIfNullOrWhiteSpace(nameof(bitFieldChannelTag));
            IBitFieldChannel bitFieldChannel = null;

            if (TryGetValue(bitFieldChannelTag, out var internalBitFieldChannel) && m_outing.ContainsChannelData(bitFieldChannelTag))
            {
                bitFieldChannel = internalBitFieldChannel as IBitFieldChannel;
            }

            return (bitFieldChannel != null, bitFieldChannel as IBitFieldChannel);
        }

        protected override string ExtractKey([ValidatedNotNull] IBitFieldChannel value)
        {
            return value.Tag;
        }

        /// <summary>
        /// Explicit interface member that forwards to ConcurrentDictionary.TryAdd, which returns
        /// false when the key already exists.
        /// </summary>
        bool IConcurrentSubDocumentDictionary<string, IBitFieldChannel>.TryAdd(string key, IBitFieldChannel subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
