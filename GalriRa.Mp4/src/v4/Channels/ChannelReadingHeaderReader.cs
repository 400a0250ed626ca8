/*
 * Reads one four-byte channel reading header from the stream and turns it into a relative or
 * absolute header object. The first two bits choose the type. After they are peeked, the bit index
 * goes back to zero so the chosen header factory parses the whole header, type bits included, from
 * the start. A header whose four bytes are all 255 is an end marker and yields null. The four
 * bytes are consumed before any of these decisions.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.IO;
using System;
using System.Linq;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc cref="IChannelReadingHeaderReader"/>
    public class ChannelReadingHeaderReader : IChannelReadingHeaderReader
    {
        private const int s_readingTypeStartIndex = 0;
        /// <summary>
        /// Every header, whatever its type, takes exactly this many bytes of the stream.
        /// </summary>
        private const int s_readingHeaderSizeInBytes = 4;
        private const int s_readingTypeBitCount = 2;
        /// <summary>
        /// A header made only of this byte value marks the end of the readings.
        /// </summary>
        private const byte s_endOfVideoHeaderByte = 255;

        private readonly BitReaderWithStartIndexFactory m_bitReaderFactory;
        private readonly Func<IBitReader, IRelativeChannelReadingHeader> m_relativeChannelReadingHeaderFactory;
        private readonly Func<IBitReader, IAbsoluteChannelReadingHeader> m_absoluteChannelReadingHeaderFactory;

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelReadingHeaderReader"/> class.
        /// </summary>
        /// <param name="bitReaderFactory">Factory for bit reader objects.</param>
        /// <param name="relativeChannelReadingHeaderFactory">
        /// A factory for <see cref="IRelativeChannelReadingHeader"/> objects.
        /// </param>
        /// <param name="absoluteChannelReadingHeaderFactory">
        /// A factory for <see cref="IAbsoluteChannelReadingHeader"/> objects.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// bitReaderFactory  is null.
        /// </exception>
        public ChannelReadingHeaderReader(
            BitReaderWithStartIndexFactory bitReaderFactory,
            Func<IBitReader, IRelativeChannelReadingHeader> relativeChannelReadingHeaderFactory,
            Func<IBitReader, IAbsoluteChannelReadingHeader> absoluteChannelReadingHeaderFactory)
        {
            m_bitReaderFactory = bitReaderFactory ?? throw new ArgumentNullException(nameof(bitReaderFactory));
            m_relativeChannelReadingHeaderFactory = relativeChannelReadingHeaderFactory
                ?? throw new ArgumentNullException(nameof(relativeChannelReadingHeaderFactory));
            m_absoluteChannelReadingHeaderFactory = absoluteChannelReadingHeaderFactory
                ?? throw new ArgumentNullException(nameof(absoluteChannelReadingHeaderFactory));
        }

        /// <inheritdoc/>
        public IChannelReadingHeader? Read(IStreamReader reader)
        {
            IChannelReadingHeader? result = null;

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var rawHeaderBytes = new byte[s_readingHeaderSizeInBytes];
            reader.ReadRawBytes(rawHeaderBytes);

            // Example: FF FF FF FF returns null, while FF FF FF 00 is parsed as a header because
            // at least one byte differs.
            bool hasAnyData = rawHeaderBytes.Any(b => b != s_endOfVideoHeaderByte);
            if (hasAnyData)
            {
                using Owned<IBitReader> ownedBitReader = m_bitReaderFactory.Invoke(rawHeaderBytes, s_readingTypeStartIndex);

                // The owned bit reader is disposed when the method returns, so the header
                // factories have to finish their bit reads while they are invoked here, as the
                // absolute header does in its constructor.
                IBitReader bitReader = ownedBitReader.Value;
                var headerType = (ChannelReadingType)bitReader.ReadByte(s_readingTypeBitCount);

                // Reset the current index after reading the header type so that header specific implementations don't need to worry about it.
                bitReader.CurrentIndex = s_readingTypeStartIndex;

                switch (headerType)
                {
                    case ChannelReadingType.Relative:
                        result = m_relativeChannelReadingHeaderFactory.Invoke(bitReader);
                        break;
                    case ChannelReadingType.Absolute:
                        result = m_absoluteChannelReadingHeaderFactory.Invoke(bitReader);
                        break;
                    // Predicted and Reserved types are recognised but rejected with
                    // NotSupportedException instead of being returned as null.
                    case ChannelReadingType.Predicted:
                    case ChannelReadingType.Reserved:
                        throw new NotSupportedException($"{headerType} readings are not supported.");
                    // Any value outside the four named types falls through and leaves the result
                    // null.
                    default:
                        break;
                }
            }

            return result;
        }
    }
}
