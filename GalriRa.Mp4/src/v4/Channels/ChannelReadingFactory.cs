/*
 * Creates MP4 channel readings from the stream. An absolute reading is built from its parsed
 * header and then reads its own value and tick-count timestamp. A relative reading takes the
 * channel ID from the writer, a value supplied by the caller and the previous timestamp, then
 * reads the rest from the stream.
 */
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public class ChannelReadingFactory : IChannelReadingFactory
    {
        /// <inheritdoc/>
        public IChannelReading CreateAbsolute(
            IChannelWriter writer,
            IAbsoluteChannelReadingHeader header,
            IStreamReader reader)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var result = new AbsoluteChannelReading(header);
            // Reads an int value followed by a long tick count, moving the stream past both.
            result.Read(reader);

            return result;
        }

        /// <inheritdoc/>
        public IChannelReading CreateRelative(
            IChannelWriter writer,
            int value,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // The writer's uint channel ID is cast to int because the reading stores a signed ID.
            var result = new RelativeChannelReading((int)writer.ChannelId, value);
            result.Read(reader, lastTimestamp);

            return result;
        }
    }
}
