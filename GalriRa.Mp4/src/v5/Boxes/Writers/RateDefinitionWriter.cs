/*
 * Writes a rate definition as its interval in ticks as a 64-bit value, a 16-bit channel count,
 * then each channel definition through the injected channel writer. For example, an interval of 10
 * ms is 100,000 ticks, since a TimeSpan tick is 100 ns.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class RateDefinitionWriter : IRateDefinitionWriter
    {
        /// <inheritdoc />
        public void Write(GalriRa.Mp4.v5.Telemetry.IRateDefinition rateDefinition, IStreamWriter streamWriter)
        {
            if (rateDefinition == null)
            {
                throw new ArgumentNullException(nameof(rateDefinition));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteUnsignedLong((ulong)rateDefinition.Interval.Ticks);
            streamWriter.WriteUnsignedShort((ushort)rateDefinition.ChannelDefinitions.Count);

            // The count above and this loop read the same collection, so the count matches the
            // number of channel records, which follow in the order the Values collection
            // enumerates them.
            foreach (var channelDefinition in rateDefinition.ChannelDefinitions.Values)
            {
                m_channelDefinitionWriter.Write(channelDefinition, streamWriter);
            }
        }

        public RateDefinitionWriter(IChannelDefinitionWriter channelDefinitionWriter)
        {
            m_channelDefinitionWriter = channelDefinitionWriter ?? throw new ArgumentNullException(nameof(channelDefinitionWriter));
        }

        private readonly IChannelDefinitionWriter m_channelDefinitionWriter;
    }
}
