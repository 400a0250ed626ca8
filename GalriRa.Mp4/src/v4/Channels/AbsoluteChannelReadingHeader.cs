using Qualefen.IO;
using System;
using System.IO;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc cref="IAbsoluteChannelReadingHeader"/>
    public class AbsoluteChannelReadingHeader : ChannelReadingHeader, IAbsoluteChannelReadingHeader
    {
        #region Bit layout
        /// <summary>
        /// These widths add up to 32 bits, one 4-byte header. They are read most significant first:
        /// type, validity, then channel ID.
        /// </summary>
        private const int s_channelIdBitCount = 29;
        private const int s_validityBitCount = 1;
        private const int s_readingTypeBitCount = 2;
        #endregion

        private const byte s_absoluteReadingTypeValue = 3;

        /// <summary>
        /// Initialises a new instance of the <see cref="AbsoluteChannelReadingHeader"/> class.
        /// </summary>
        /// <param name="reader">A <see cref="IBitReader"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when reader is null.
        /// </exception>
        /// <exception cref="InvalidDataException">
        /// Thrown when the supplied header does not correspond to an absolute channel reading.
        /// </exception>
        public AbsoluteChannelReadingHeader(IBitReader reader)
            : base(ChannelReadingType.Absolute)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // The header reader resets the bit index before calling this, so the type bits are
            // read again here.
            byte raw = reader.ReadByte(s_readingTypeBitCount);
            if (raw != s_absoluteReadingTypeValue)
            {
                throw new InvalidDataException($"The supplied header does not correspond to an absolute reading.");
            }

            IsValid = reader.ReadUInt32(s_validityBitCount) != 0;
            // 29 bits limits channel IDs to 0 through 536870911.
            ChannelId = reader.ReadUInt32(s_channelIdBitCount);
        }

        /// <inheritdoc/>
        public uint ChannelId { get; }

        /// <inheritdoc/>
        public override bool IsValid { get; }
    }
}
