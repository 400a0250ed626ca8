/*
 * Parses a 32-bit relative header from a bit reader, in this order: 2 bits of reading type, 6 bits
 * of channel id offset, then 24 bits of value offset. If the type bits are not Relative,
 * InvalidDataException is thrown. The base readings reader adds the two offsets to the previous
 * channel id and to the writer's last value.
 */
using System;
using System.IO;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels
{
    public class RelativeChannelReadingHeader : ChannelReadingHeader, IRelativeChannelReadingHeader
    {
        /// <summary>
        /// The three widths add up to 32 bits, one whole header.
        /// </summary>
        private const int s_valueOffsetBitCount = 24;
        private const int s_channelIdOffsetBitCount = 6;
        private const int s_readingTypeBitCount = 2;

        public RelativeChannelReadingHeader(IBitReader reader)
            : base(ChannelReadingType.Relative)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (reader.ReadByte(s_readingTypeBitCount) != (byte)ChannelReadingType.Relative)
            {
                throw new InvalidDataException($"The supplied header does not correspond to a relative reading.");
            }

            ChannelIdOffset = reader.ReadInt32(s_channelIdOffsetBitCount);
            ValueOffset = reader.ReadInt32(s_valueOffsetBitCount);
        }

        public int ValueOffset { get; }

        public int ChannelIdOffset { get; }

        /// <summary>
        /// A relative header is always valid, so validity of its reading depends only on whether a
        /// writer was found for the channel.
        /// </summary>
        public override bool IsValid => true;
    }
}
