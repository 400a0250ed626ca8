/*
 * Reads one rate definition: an unsigned long interval, an unsigned short count, then that many
 * channel definitions, each read through the channel definition reader. The interval and the list
 * go to the factory delegate. A count of zero yields an empty channel list.
 */
using GalriRa.Mp4.v5.Telemetry;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Readers
{
    public class RateDefinitionReader : IRateDefinitionReader
    {
        private readonly RateDefinitionFactory m_rateDefinitionFactory;
        private readonly IChannelDefinitionReader m_channelDefinitionReader;

        public RateDefinitionReader(
            RateDefinitionFactory rateDefinitionFactory,
            IChannelDefinitionReader channelDefinitionReader)
        {
            m_rateDefinitionFactory = rateDefinitionFactory ?? throw new ArgumentNullException(nameof(rateDefinitionFactory));
            m_channelDefinitionReader = channelDefinitionReader ?? throw new ArgumentNullException(nameof(channelDefinitionReader));
        }

        public IRateDefinition Read(Qualefen.IO.IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The interval is a count of TimeSpan ticks of 100 ns each; for example, 100000
            // becomes 10 ms.
            var interval = streamReader.ReadUnsignedLong();
            var channelDefinitionsCount = streamReader.ReadUnsignedShort();
            var channelDefinitions = new List<IChannelDefinition>();

            // Channel definitions are read one after another from the stream and kept in stream
            // order.
            for (int i = 0; i < channelDefinitionsCount; i++)
            {
                var channelDefintion = m_channelDefinitionReader.Read(streamReader);

                channelDefinitions.Add(channelDefintion);
            }

            return m_rateDefinitionFactory(
                TimeSpan.FromTicks((long) interval),
                channelDefinitions
                );
        }
    }
}
