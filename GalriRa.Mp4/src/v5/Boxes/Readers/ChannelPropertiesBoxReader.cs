/*
 * Reads the channel-properties box. It first collects the raw numeric data type of each channel id
 * from the rate tables, then seeks to the box content and reads channel-property records one after
 * another until the stream reaches the box end. The rate tables have to be read before this box
 * is.
 */
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class ChannelPropertiesBoxReader : IChannelPropertiesBoxReader
    {
        private readonly IChannelPropertiesReader m_channelPropertiesReader;

        public ChannelPropertiesBoxReader(IChannelPropertiesReader channelPropertiesReader)
        {
            m_channelPropertiesReader = channelPropertiesReader.ThrowIfNull(nameof(channelPropertiesReader));
        }

        public ChannelPropertiesBox Read(BoxMetadata channelPropertiesBoxMetadata, IEnumerable<IRateTable> rateTables, IStreamReader streamReader)
        {
            channelPropertiesBoxMetadata.ThrowIfNull(nameof(channelPropertiesBoxMetadata));
            rateTables.ThrowIfNull(nameof(rateTables));
            streamReader.ThrowIfNull(nameof(streamReader));

            // Keyed by channel id. Every rate table adds into this one dictionary, and each
            // channel record later looks up its raw type in it.
            var rawDataTypes = new Dictionary<ushort, NumericDataType>();
            foreach (var rateTable in rateTables)
            {
                rateTable.GetRawDataTypes(rawDataTypes);
            }

            streamReader.Seek(channelPropertiesBoxMetadata.ContentOffset, SeekOrigin.Begin);
            var channelProperties = new List<IChannelProperties>();
            // Each record read must advance the stream. Reading stops at the first position at or
            // beyond End, so an empty box yields an empty list.
            while (streamReader.Position < (long)channelPropertiesBoxMetadata.End)
            {
                channelProperties.Add(m_channelPropertiesReader.Read(rawDataTypes, streamReader));
            }

            return new ChannelPropertiesBox(channelProperties);
        }
    }
}
