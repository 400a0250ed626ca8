using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines a base class for all channel data reader implementations.
    /// </summary>
    public abstract class ChannelDataReader
    {
        private readonly IBitConverter m_bitConverter;

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelDataReader"/> class.
        /// </summary>
        /// <param name="bitConverter">The <see cref="IBitConverter"/> for converting byte arrays to primative types.</param>
        protected ChannelDataReader(IBitConverter bitConverter)
        {
            m_bitConverter = bitConverter ?? throw new ArgumentNullException(nameof(bitConverter));
        }

        /// <summary>
        /// Deserializes a C# primative type as contained within a byte array returned by
        /// <see cref="IChannelReader.ReadPeriodicSamplesAsync{T}(IEnumerable{IPeriodicFileChannelBlock}, System.Threading.CancellationToken)"/>
        /// or <see cref="IChannelReader.ReadSinglePeriodicSampleAsync{T}(IPeriodicFileChannelBlock, int, System.Threading.CancellationToken)"/>.
        /// </summary>
        /// <typeparam name="T">The type to which to deserialize the value.</typeparam>
        /// <param name="buffer">The array of bytes containing the serialized value.</param>
        /// <param name="offset">The offset at which the serialised value starts.</param>
        /// <returns>The deserialized primative value.</returns>
        /// <remarks>Upon successful completion, the <paramref name="offset"/> will be incremented by the length of the deserialized value.</remarks>
        protected T Deserialize<T>(byte[] buffer, ref int offset) where T : struct
        {
            if (buffer == null || buffer.Length == 0)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            // Marshal.SizeOf gives the unmanaged size of T, which sets how many bytes are
            // consumed; for int this is 4 and for double 8.
            var size = Marshal.SizeOf<T>();

            if (buffer.Length < size)
            {
                throw new ArgumentException($"{nameof(buffer)} must have a length of at least {size}.");
            }

            // The last valid start is buffer.Length - size; with a 10-byte buffer and a 4-byte
            // value, offsets 0 to 6 are allowed.
            if (offset < 0 || offset > buffer.Length - size)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), $"Must be between 0 and {buffer.Length - size}, inclusive.");
            }

            var result = m_bitConverter.ToPrimitive<T>(buffer, offset);
            // The offset only advances after a successful conversion, so callers can step through
            // a packed buffer value by value.
            offset += size;
            return (T)result;
        }
    }
}
