using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v4.Channels
{
    /// <summary>
    /// A channel reading that carries its own value and timestamp.
    /// </summary>
    public partial class AbsoluteChannelReading : ChannelReading
    {
        /// <summary>
        /// Size in bytes of the encoded value.
        /// </summary>
        public const long SizeOfValueInBytes = 4;

        /// <summary>
        /// Reads the value and the timestamp of the reading.
        /// </summary>
        /// <param name="reader">The <see cref="IStreamReader"/> to read from.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when reader is null.
        /// </exception>
        public void Read(IStreamReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // The order is fixed by the stream layout: a 4-byte value followed by an 8-byte tick
            // count.
            Value = reader.ReadInt();
            Timestamp = TimeSpan.FromTicks(reader.ReadLong());
        }
    }
}
