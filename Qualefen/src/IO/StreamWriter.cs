using System;
using System.IO;

namespace Qualefen.IO
{
    /// <summary>
    /// An implementation of <see cref="IStreamWriter"/> for a given <see cref="Stream"/>.
    /// </summary>
    public class StreamWriter : StreamManipulator, IStreamWriter
    {
        /// <summary>
        /// Supplies the value's bytes in system byte order; WriteBytes reverses them when the
        /// requested order differs.
        /// </summary>
        private readonly IBitConverter m_bitConverter;
        /// <summary>
        /// Worked out once here so that each write only has to check a flag.
        /// </summary>
        private readonly bool m_isSystemEndianness;
        /// <summary>
        /// Eight bytes is enough for the widest value written (long, ulong, double). The buffer is
        /// shared, so one instance must not be written to from several threads at once.
        /// </summary>
        private readonly byte[] m_valueBuffer = new byte[8];

        /// <summary>
        /// Creates a new instance of this class. 
        /// </summary>
        /// <param name="isLittleEndian">
        /// A value indicating whether little-endian, or big-endian
        /// binary numeric encoding will be used.
        /// </param>
        public StreamWriter(Stream stream, IBitConverter bitConverter, bool isLittleEndian)
            : base(stream)
        {
            m_bitConverter = bitConverter ?? throw new ArgumentNullException(nameof(bitConverter));

            // True when the requested order matches the machine's order, so bytes can be copied
            // unchanged. For example, asking for big-endian on a little-endian machine gives
            // false, and every value is reversed.
            m_isSystemEndianness = isLittleEndian == System.BitConverter.IsLittleEndian;

            // Kept so callers can see the encoding in use. Writes rely on the flag above, not on
            // this property.
            IsLittleEndian = isLittleEndian;
        }

        /// <summary>
        /// Whether little, or big-endian binary numeric encoding is being used.
        /// </summary>
        public bool IsLittleEndian { get; }

        /// <summary>
        /// Writes a <see cref="bool"/> to the stream.
        /// </summary>
        public void WriteBool(bool value) => Stream.WriteByte(value ? (byte)1 : (byte)0);

        /// <summary>
        /// Writes a <see cref="sbyte"/> to the stream.
        /// </summary>
        public void WriteSignedByte(sbyte value) => WriteBytes(m_bitConverter.GetBytes(value), 1);

        /// <summary>
        /// Writes a <see cref="byte"/> to the stream.
        /// </summary>
        public void WriteByte(byte value) => WriteBytes(m_bitConverter.GetBytes(value), 1);

        /// <summary>
        /// Writes a signed, two byte integer to the stream.
        /// </summary>
        public void WriteShort(short value) => WriteBytes(m_bitConverter.GetBytes(value), 2);

        /// <summary>
        /// Writes an unsigned, two byte integer to the stream.
        /// </summary>
        public void WriteUnsignedShort(ushort value) => WriteBytes(m_bitConverter.GetBytes(value), 2);

        /// <summary>
        /// Writes a signed, four byte integer to the stream.
        /// </summary>
        public void WriteInt(int value) => WriteBytes(m_bitConverter.GetBytes(value), 4);

        /// <summary>
        /// Writes an unsigned, four byte integer to the stream.
        /// </summary>
        public void WriteUnsignedInt(uint value) => WriteBytes(m_bitConverter.GetBytes(value), 4);

        /// <summary>
        /// Writes a four-byte floating-point value to the stream.
        /// </summary>
        public void WriteFloat(float value) => WriteBytes(m_bitConverter.GetBytes(value), 4);

        /// <summary>
        /// Writes a signed, eight byte integer to the stream.
        /// </summary>
        public void WriteLong(long value) => WriteBytes(m_bitConverter.GetBytes(value), 8);

        /// <summary>
        /// Writes an unsigned, eight byte integer to the stream.
        /// </summary>
        public void WriteUnsignedLong(ulong value) => WriteBytes(m_bitConverter.GetBytes(value), 8);

        /// <summary>
        /// Writes an eight-byte floating-point value to the stream.
        /// </summary>
        public void WriteDouble(double value) => WriteBytes(m_bitConverter.GetBytes(value), 8);

        /// <summary>
        /// Writes a <see cref="DateTime"/> to the stream.
        /// </summary>
        public void WriteDateTime(DateTime value) => WriteUnsignedInt((uint)value.Subtract(UnixTimeBeginning).TotalSeconds);

        /// <summary>
        /// Writes raw bytes to the stream, without any length prefix.
        /// </summary>
        /// <returns>
        /// The number of bytes written.
        /// </returns>
        public int WriteRawBytes(byte[] data)
        {
            // Rejecting null here means nothing reaches the stream. An empty array writes nothing
            // and returns 0.
            if (data == null) { throw new ArgumentNullException(nameof(data)); }

            Stream.Write(data, 0, data.Length);

            return data.Length;
        }

        /// <summary>
        /// Writes raw bytes to the stream, prefixed by an unsigned, four byte integer
        /// containing the length of the data.
        /// </summary>
        /// <returns>
        /// The total number of bytes written.
        /// </returns>
        public int WriteLengthPrefixedRawBytes(byte[] data)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }

            // The prefix goes through WriteUnsignedInt, so it follows the writer's byte order like
            // any other number.
            WriteUnsignedInt((uint)data.Length);
            WriteRawBytes(data);

            // A 3-byte array writes 4 prefix bytes plus 3 data bytes, so this returns 7.
            return data.Length + 4;
        }

        /// <summary>
        /// Writes a string to the stream, encoded in UTF-8 with no length prefix.
        /// </summary>
        /// <returns>
        /// The total number of bytes written.
        /// </returns>
        public int WriteUtf8String(string value)
        {
            // Strings are encoded as they are given; no length limit or terminator is added here.
            var utf8EncodedBytes = Utf8Encoding.GetBytes(value);

            WriteRawBytes(utf8EncodedBytes);

            return utf8EncodedBytes.Length;
        }

        /// <summary>
        /// Writes a string to the stream, encoded in UTF-8 and prefixed by an unsigned, 
        /// four byte integer containing the length of the data.
        /// </summary>
        /// <returns>
        /// The total number of bytes written.
        /// </returns>
        public int WriteLengthPrefixedUtf8String(string value)
        {
            var utf8EncodedBytes = Utf8Encoding.GetBytes(value);

            // The prefix counts encoded bytes, not characters. For example, "é" is 2 UTF-8 bytes,
            // so the prefix is 2.
            WriteUnsignedInt((uint)utf8EncodedBytes.Length);
            WriteRawBytes(utf8EncodedBytes);

            return utf8EncodedBytes.Length + 4;
        }

        /// <summary>
        /// Writes a string to the stream, encoded in UTF-8 and terminated by a zero byte.
        /// </summary>
        /// <returns>
        /// The total number of bytes written.
        /// </returns>
        public int WriteNullTerminatedUtf8String(string value)
        {
            var utf8EncodedBytes = Utf8Encoding.GetBytes(value);

            WriteRawBytes(utf8EncodedBytes);
            // The terminator is a single zero byte written directly, so byte order does not apply
            // to it.
            Stream.WriteByte(0);

            // The count includes the terminator, so an empty string returns 1.
            return utf8EncodedBytes.Length + 1;
        }

        /// <summary>
        /// Copies the first count bytes into the shared buffer, reversing them when the byte order
        /// differs, then writes them in one call. The count must match the length of the source
        /// array.
        /// </summary>
        private void WriteBytes(byte[] sourceBytes, int count)
        {
            if (m_isSystemEndianness)
            {
                for (var i = 0; i < count; i++)
                {
                    m_valueBuffer[i] = sourceBytes[i];
                }
            }
            else
            {
                for (var i = 0; i < count; i++)
                {
                    // Reverses the order. For count 4, the target indexes 0, 1, 2, 3 take source
                    // indexes 3, 2, 1, 0.
                    m_valueBuffer[i] = sourceBytes[(count - i) - 1];
                }
            }

            // Only count bytes are written, so bytes left in the buffer from an earlier, wider
            // value never reach the stream.
            Stream.Write(m_valueBuffer, 0, count);
        }
    }
}
