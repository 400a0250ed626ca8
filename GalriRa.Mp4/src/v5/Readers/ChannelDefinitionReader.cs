/*
 * Reads one channel definition: an unsigned short channel item index, then one byte cast to
 * NumericDataType, and passes both to the injected factory delegate. The stream must be positioned
 * at the start of the record, and it is left just past it.
 */
using System;

namespace GalriRa.Mp4.v5.Readers
{
    public class ChannelDefinitionReader : IChannelDefinitionReader
    {
        private readonly v5.Telemetry.ChannelDefinitionFactory m_channelDefintionFactory;

        public ChannelDefinitionReader(v5.Telemetry.ChannelDefinitionFactory channelDefinitionFactory)
        {
            m_channelDefintionFactory = channelDefinitionFactory ?? throw new ArgumentNullException(nameof(channelDefinitionFactory));
        }

        public v5.Telemetry.IChannelDefinition Read(Qualefen.IO.IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var channelItemIndex = streamReader.ReadUnsignedShort();
            var datatype = (NumericDataType) streamReader.ReadByte();

            return m_channelDefintionFactory(channelItemIndex, datatype);
        }
    }
}
