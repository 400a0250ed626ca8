/*
 * Reads fixed-size numbers, booleans, timestamps, raw byte blocks and ASCII or UTF-8 strings from
 * the base class's Stream, in a byte order chosen at construction. Each fixed-size read goes
 * through ReadBytes or ReadBytesAsync. These fill the shared 8-byte m_valueBuffer, reverse its
 * first count bytes when the chosen order differs from the machine's, and hand the buffer to the
 * injected IBitConverter at offset 0. Length-prefixed reads first take a four-byte unsigned length
 * through that same path, check it in ToCheckedLength, then read exactly that many bytes.
 * m_valueBuffer is reused by every numeric read and is the starting buffer of null-terminated
 * UTF-8 reads, so calls on one instance must not overlap.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.IO
{
    /// <summary>
    ///     Provides primitive reading operations to allow extraction of data in a different endianness.
    /// </summary>
    public class StreamReader : StreamManipulator,
                                IStreamReader
    {
        /// <summary>
        /// ASCII encoding built with exception fallbacks, so encoding or decoding anything outside
        /// 0–127 throws instead of substituting a replacement character; ToAsciiString depends on
        /// this to reject non-ASCII bytes.
        /// </summary>
        internal static readonly Encoding s_asciiEncoding = Encoding.GetEncoding(Encoding.ASCII.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
        /// <summary>
        /// Terminator compared against each decoded character in ReadNullTerminatedAsciiString.
        /// </summary>
        private const char         s_null           = '\0';
        /// <summary>
        /// Receives bytes already put into machine order by ReorderBytes, always starting at offset
        /// 0 of m_valueBuffer.
        /// </summary>
        private readonly IBitConverter m_bitConverter;
        /// <summary>
        /// True when the requested byte order matches the machine's; ReorderBytes then leaves the
        /// buffer untouched, so the converter sees machine-order bytes either way.
        /// </summary>
        private readonly bool          m_isSystemEndianness;
        /// <summary>
        /// Scratch buffer sized for the widest fixed-size value, 8 bytes for long, ulong and
        /// double. Only the first count bytes of a read are meaningful; the rest keep leftovers
        /// from earlier reads.
        /// </summary>
        private readonly byte[]        m_valueBuffer = new byte[8];

        /// <summary>
        /// Instantiate via AutoFac.
        /// </summary>
        [Obsolete("Instantiate via AutoFac")]
        public StreamReader(Stream        stream,
                            IBitConverter bitConverter,
                            bool          isLittleEndian)
            : base(stream)
        {
            // A null converter is rejected here, so the failure surfaces at construction rather
            // than on the first numeric read.
            this.m_bitConverter  = bitConverter ?? throw new ArgumentNullException(nameof(bitConverter));
            // Compared once so each read only tests a flag. Example: asking for big-endian (false)
            // on a little-endian machine (true) gives false, so every multi-byte value is
            // reversed.
            this.m_isSystemEndianness = isLittleEndian == System.BitConverter.IsLittleEndian;
            this.IsLittleEndian = isLittleEndian;
        }

        /// <summary>
        /// Reports the byte order given at construction, not the machine's.
        /// </summary>
        public bool IsLittleEndian { get; }

        /// <inheritdoc />
        public bool ReadBool() => ToBoolean(this.ReadBytes(1)[0]);

        /// <inheritdoc />
        public sbyte ReadSignedByte() => (sbyte) this.ReadBytes(1)[0];

        /// <inheritdoc />
        public byte ReadByte() => this.ReadBytes(1)[0];

        /// <inheritdoc />
        public short ReadShort()
        {
            // The returned array is m_valueBuffer itself, already in machine order; it must be
            // converted before any other read overwrites it.
            byte[] bytes = this.ReadBytes(2);

            return this.m_bitConverter.ToInt16(bytes,
                                               0);
        }

        /// <inheritdoc />
        public ushort ReadUnsignedShort()
        {
            byte[] bytes = this.ReadBytes(2);

            return this.m_bitConverter.ToUInt16(bytes,
                                                0);
        }

        /// <inheritdoc />
        public int ReadInt()
        {
            // Only the first four bytes of the shared buffer are filled and reordered; bytes 4–7
            // are stale and ignored by the 32-bit conversion.
            byte[] bytes = this.ReadBytes(4);

            return this.m_bitConverter.ToInt32(bytes,
                                               0);
        }

        /// <inheritdoc />
        public uint ReadUnsignedInt()
        {
            byte[] bytes = this.ReadBytes(4);

            return this.m_bitConverter.ToUInt32(bytes,
                                                0);
        }

        /// <inheritdoc />
        public float ReadFloat()
        {
            byte[] bytes = this.ReadBytes(4);

            return this.m_bitConverter.ToSingle(bytes,
                                                0);
        }

        /// <inheritdoc />
        public long ReadLong()
        {
            // Eight bytes fill the whole of m_valueBuffer, so the reversal, when needed, spans the
            // entire buffer.
            byte[] bytes = this.ReadBytes(8);

            return this.m_bitConverter.ToInt64(bytes,
                                               0);
        }

        /// <inheritdoc />
        public ulong ReadUnsignedLong()
        {
            byte[] bytes = this.ReadBytes(8);

            return this.m_bitConverter.ToUInt64(bytes,
                                                0);
        }

        /// <inheritdoc />
        public double ReadDouble()
        {
            byte[] bytes = this.ReadBytes(8);

            return this.m_bitConverter.ToDouble(bytes,
                                                0);
        }

        /// <inheritdoc />
        public DateTime ReadDateTime()
        {
            // The timestamp is stored as an unsigned 32-bit count of seconds, so it can reach at
            // most 4,294,967,295 seconds, about 136 years, past UnixTimeBeginning.
            var    unixSeconds = this.ReadUnsignedInt();
            return UnixTimeBeginning.AddSeconds(unixSeconds);
        }

        /// <inheritdoc />
        public void ReadRawBytes(byte[] data)
        {
            // Intentionally not checking for zero-length since the algorithms above this should be able to handle zero-length array.
            if (data == null)
            {
                // Thrown before any byte is consumed, so the stream position is unchanged.
                throw new ArgumentNullException(nameof(data));
            }

            // Reads exactly data.Length bytes into the caller's array with no reordering, since a
            // raw block has no byte order; a zero-length array passes straight through.
            this.Stream.ReadExplicit(data,
                                     0,
                                     data.Length);
        }

        /// <inheritdoc />
        public byte[] ReadLengthPrefixedRawBytes()
        {
            // The four-byte prefix is itself decoded in the reader's byte order.
            var    length = this.ReadUnsignedInt();
            // ToCheckedLength runs before the allocation, so on a seekable stream a prefix larger
            // than the remaining data throws instead of allocating a huge array.
            var data   = new byte[this.ToCheckedLength(length)];

            // A zero prefix returns an empty array without touching the stream again.
            if (length > 0)
            {
                this.ReadRawBytes(data);
            }

            return data;
        }

        /// <inheritdoc />
        public string ReadAsciiString(int length)
        {
            // Checked before allocating, since new byte[] with a negative size would otherwise
            // throw OverflowException rather than this argument error.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length),
                                                      "Cannot be less than zero.");
            }

            // The whole field is read even when a zero byte appears early, so the stream always
            // advances by length bytes. Example: bytes 'O','K',0,0 give "OK" and consume four
            // bytes.
            var data = new byte[length];
            this.ReadRawBytes(data);

            // ReSharper disable once AssignNullToNotNullAttribute
            return ToAsciiString(data);
        }

        /// <inheritdoc />
        public string ReadLengthPrefixedAsciiString()
        {
            var length = this.ReadUnsignedInt();
            // The prefix has already been consumed when ToCheckedLength rejects it, so a failed
            // call still leaves the stream four bytes further on; the check also guarantees the
            // value fits the int parameter.
            return this.ReadAsciiString(this.ToCheckedLength(length));
        }

        /// <inheritdoc />
        public string ReadNullTerminatedAsciiString()
        {
            // We don't know how long the string is, so we can't use a fixed buffer like the UTF-8 method does.
            var value = string.Empty;
            // Each byte comes through ReadByte and so through ReorderBytes with count 1, which
            // swaps nothing. ToAsciiChar throws on any byte of 128 or more before the terminator
            // test runs.
            for (char character = ToAsciiChar(this.ReadByte());
                 character != s_null;
                 character = ToAsciiChar(this.ReadByte()))
            {
                value += character;
            }

            // The zero byte is consumed but not included; a zero as the very first byte gives the
            // empty string.
            return value;
        }

        /// <inheritdoc />
        public string ReadUtf8String(int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length),
                                                      "Cannot be less than zero.");
            }

            // The same fixed-field rule as ReadAsciiString: all length bytes are consumed and
            // ToUtf8String stops at the first zero byte.
            var data = new byte[length];
            this.ReadRawBytes(data);

            // ReSharper disable once AssignNullToNotNullAttribute
            return ToUtf8String(data);
        }

        /// <inheritdoc />
        public string ReadLengthPrefixedUtf8String()
        {
            var length = this.ReadUnsignedInt();
            return this.ReadUtf8String(this.ToCheckedLength(length));
        }

        /// <inheritdoc />
        public string ReadNullTerminatedUtf8String()
        {
            // We use the m_valueBuffer wastefully, just reading one byte at a time, instead of reading multiple bytes and trying to find the terminating point in them.

            byte[] data   = m_valueBuffer;
            // Count of non-terminator bytes stored so far. data starts as the shared m_valueBuffer
            // and is swapped for a larger array only once eight bytes are held.
            int    length = 0;
            // Bytes come straight from Stream.ReadByte, bypassing ReadBytes, so no reordering
            // applies. Passing length++ to AppendToExtendingArray uses the current count as the
            // write slot, then counts the byte; the array grows from 8 to 32 to 128 bytes as
            // needed.
            while (true)
            {
                // When we've read to the end of the stream, the data is invalid. Raise an error rather than returning successfully.
                int value = this.Stream.ReadByte();
                if (value == -1)
                {
                    // Reaching the end before any zero byte fails the whole read; the bytes
                    // already consumed stay consumed.
                    throw new InvalidDataException("The stream is too short.");
                }

                // When we've reached the null terminator, stop.
                if (value == 0)
                {
                    break;
                }

                // Continue reading the next character into the buffer.
                data = AppendToExtendingArray(data,
                                              length++,
                                              (byte) value);
            }

            // ReSharper disable once AssignNullToNotNullAttribute
            try
            {
                // Only the first length bytes are decoded, so stale buffer contents past that
                // point are ignored.
                return Utf8Encoding.GetString(data,
                                              0,
                                              length);
            }
            catch (ArgumentException exception)
            {
                // Throw an `InvalidDataException` if the data was invalid.
                throw new InvalidDataException("The stream did not contain a valid UTF-8 string.",
                                               exception);
            }
        }

        /// <inheritdoc />
        public string ReadAllAsUtf8String()
        {
            // Construct a wrapper text-reader.
            using (var textReader = new System.IO.StreamReader(this.Stream,
                                                               Encoding.UTF8,
                                                               true,
                                                               1024,
                                                               true))
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return textReader.ReadToEnd();
            }
        }

        /// <inheritdoc />
        public async Task<string> ReadAllAsUtf8StringAsync()
        {
            // Construct a wrapper text-reader.
            using (var textReader = new System.IO.StreamReader(this.Stream,
                                                               Encoding.UTF8,
                                                               true,
                                                               1024,
                                                               true))
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return await textReader.ReadToEndAsync()
                                       .ConfigureAwait(false);
            }
        }

        /// <inheritdoc />
        public async Task<bool> ReadBoolAsync(CancellationToken cancellationToken = default) => ToBoolean((await this.ReadBytesAsync(1,
                                                                                                                                    cancellationToken)
                                                                                                                        .ConfigureAwait(false))[0]);

        /// <inheritdoc />
        public async Task<sbyte> ReadSignedByteAsync(CancellationToken cancellationToken = default) => (sbyte) (await this.ReadBytesAsync(1,
                                                                                                                                                   cancellationToken)
                                                                                                                            .ConfigureAwait(false))[0];

        /// <inheritdoc />
        public async Task<byte> ReadByteAsync(CancellationToken cancellationToken = default) => (await this.ReadBytesAsync(1,
                                                                                                                           cancellationToken)
                                                                                                          .ConfigureAwait(false))[0];

        /// <inheritdoc />
        public async Task<short> ReadShortAsync(CancellationToken cancellationToken = default)
        {
            // The awaited array is still the shared m_valueBuffer, so it is converted before any
            // other read may start.
            byte[] bytes = await this.ReadBytesAsync(2,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToInt16(bytes,
                                               0);
        }

        /// <inheritdoc />
        public async Task<ushort> ReadUnsignedShortAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(2,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToUInt16(bytes,
                                                0);
        }

        /// <inheritdoc />
        public async Task<int> ReadIntAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(4,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToInt32(bytes,
                                               0);
        }

        /// <inheritdoc />
        public async Task<uint> ReadUnsignedIntAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(4,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToUInt32(bytes,
                                                0);
        }

        /// <inheritdoc />
        public async Task<float> ReadFloatAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(4,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToSingle(bytes,
                                                0);
        }

        /// <inheritdoc />
        public async Task<long> ReadLongAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(8,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToInt64(bytes,
                                               0);
        }

        /// <inheritdoc />
        public async Task<ulong> ReadUnsignedLongAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(8,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToUInt64(bytes,
                                                0);
        }

        /// <inheritdoc />
        public async Task<double> ReadDoubleAsync(CancellationToken cancellationToken = default)
        {
            byte[] bytes = await this.ReadBytesAsync(8,
                                                     cancellationToken)
                                     .ConfigureAwait(false);

            return this.m_bitConverter.ToDouble(bytes,
                                                0);
        }

        /// <inheritdoc />
        public async Task<DateTime> ReadDateTimeAsync(CancellationToken cancellationToken = default)
        {
            var unixSeconds = await this.ReadUnsignedIntAsync(cancellationToken)
                                        .ConfigureAwait(false);

            // Same unsigned-seconds rule as ReadDateTime.
            return UnixTimeBeginning.AddSeconds(unixSeconds);
        }

        /// <inheritdoc />
        public async Task<string> ReadAsciiStringAsync(int               length,
                                                       CancellationToken cancellationToken = default)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length),
                                                      "Cannot be less than zero.");
            }

            var data = new byte[length];
            // As in the synchronous form, all length bytes are read before truncation at the first
            // zero byte.
            await this.ReadRawBytesAsync(data,
                                         cancellationToken)
                      .ConfigureAwait(false);

            // ReSharper disable once AssignNullToNotNullAttribute
            return ToAsciiString(data);
        }

        /// <inheritdoc />
        public async Task<string> ReadLengthPrefixedAsciiStringAsync(CancellationToken cancellationToken = default)
        {
            var length = await this.ReadUnsignedIntAsync(cancellationToken)
                                   .ConfigureAwait(false);

            // As in the synchronous form, the prefix is consumed even if ToCheckedLength rejects
            // it.
            return await this.ReadAsciiStringAsync(this.ToCheckedLength(length),
                                                   cancellationToken)
                             .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<string> ReadUtf8StringAsync(int               length,
                                                      CancellationToken cancellationToken = default)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length),
                                                      "Cannot be less than zero.");
            }

            var data = new byte[length];
            await this.ReadRawBytesAsync(data,
                                         cancellationToken)
                      .ConfigureAwait(false);

            // ReSharper disable once AssignNullToNotNullAttribute
            return ToUtf8String(data);
        }

        /// <inheritdoc />
        public async Task<string> ReadLengthPrefixedUtf8StringAsync(CancellationToken cancellationToken = default)
        {
            var length = await this.ReadUnsignedIntAsync(cancellationToken)
                                   .ConfigureAwait(false);

            return await this.ReadUtf8StringAsync(this.ToCheckedLength(length),
                                                  cancellationToken)
                             .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<string> ReadNullTerminatedUtf8StringAsync(CancellationToken cancellationToken = default)
        {
            // We use the m_valueBuffer wastefully, just reading one byte at a time, instead of reading multiple bytes and trying to find the terminating point in them.

            byte[] data   = m_valueBuffer;
            // Both the count of accepted bytes and the slot the next byte is written into.
            int    length = 0;
            // Unlike the synchronous form, each byte is read with ReadExplicitAsync directly into
            // data[length]. ExtendArrayIfFull runs first so that slot always exists. The
            // terminator is written into the array but never counted.
            while (true)
            {
                // Extend the data buffer if it is now full.
                data = ExtendArrayIfFull(data,
                                         length);

                // Read one extra byte.
                await this.Stream.ReadExplicitAsync(data,
                                                    length,
                                                    1,
                                                    cancellationToken)
                          .ConfigureAwait(false);

                // When we've reached the null terminator, stop reading.
                if (data[length] == 0)
                {
                    // data[length] now holds the zero byte, which the decode below leaves out.
                    break;
                }

                // Otherwise, continue reading the next character into the buffer.
                length++;
            }

            // ReSharper disable once AssignNullToNotNullAttribute
            try
            {
                // Decodes indices 0 to length-1; with an immediate terminator length is 0 and the
                // result is empty.
                return Utf8Encoding.GetString(data,
                                              0,
                                              length);
            }
            catch (ArgumentException exception)
            {
                // Throw an `InvalidDataException` if the data was invalid.
                throw new InvalidDataException("The stream did not contain a valid UTF-8 string.",
                                               exception);
            }
        }

        /// <inheritdoc />
        public Task ReadRawBytesAsync(byte[]            data,
                                      CancellationToken cancellationToken = default)
        {
            // Intentionally not checking for zero-length since the algorithms above this should be able to handle zero-length array.
            if (data == null)
            {
                // The method is not async, so this exception is thrown from the call itself rather
                // than carried in the returned task.
                throw new ArgumentNullException(nameof(data));
            }

            // The task from ReadExplicitAsync is returned as is; no bytes are reordered.
            return this.Stream.ReadExplicitAsync(data,
                                                 0,
                                                 data.Length,
                                                 cancellationToken);
        }

        /// <inheritdoc />
        public async Task<byte[]> ReadLengthPrefixedRawBytesAsync(CancellationToken cancellationToken = default)
        {
            var length = await this.ReadUnsignedIntAsync(cancellationToken)
                                   .ConfigureAwait(false);

            // Checked before allocating, with the same seekable-stream guard as the synchronous
            // form.
            var data = new byte[this.ToCheckedLength(length)];

            if (length > 0)
            {
                await this.ReadRawBytesAsync(data,
                                             cancellationToken)
                          .ConfigureAwait(false);
            }

            return data;
        }

        /// <summary>
        /// Turns a stream-supplied unsigned length into an int array size. It rejects values too
        /// large for an array and, where the stream can tell, values longer than what remains.
        /// </summary>
        private int ToCheckedLength(uint length)
        {
            // Values above int.MaxValue would wrap on the int cast; 0x80000000 would become
            // int.MinValue.
            if (length > int.MaxValue)
            {
                throw new InvalidDataException("The stream did not contain a valid length.");
            }

            // Only seekable streams report their remaining bytes; for others this check is
            // skipped. Example: Length 100 and Position 96 leave 4 bytes, so a length of 10
            // throws.
            if (this.Stream.CanSeek && length > this.Stream.Length - this.Stream.Position)
            {
                throw new InvalidDataException("The stream is too short.");
            }

            // The first check keeps this cast from changing the value.
            return (int) length;
        }

        /// <summary>
        /// Strict decoding: only 0 and 1 are accepted. A byte of 2 throws InvalidDataException
        /// rather than being read as true.
        /// </summary>
        private static bool ToBoolean(int readByte)
        {
            switch (readByte)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    throw new InvalidDataException("The stream did not contain a valid boolean value.");
            }
        }

        /// <summary>
        /// Treats data as a NUL-padded field: decodes up to the first zero byte, or the whole array
        /// if there is none. Example: 'h','i',0,'x' yields "hi"; an empty array yields the empty
        /// string.
        /// </summary>
        private static string ToUtf8String(byte[] data)
        {
            // Find the index of the first NULL-character.
            int stringLength = data.Length;
            for (int index = 0; index < stringLength; index++)
            {
                if (data[index] == 0)
                {
                    stringLength = index;
                    break;
                }
            }

            // Parse the UTF-8 string up to the NULL-character.
            // ReSharper disable once AssignNullToNotNullAttribute
            try
            {
                // Utf8Encoding comes from the base class; this catch turns any ArgumentException
                // its decoding raises, including a DecoderFallbackException, into
                // InvalidDataException.
                return Utf8Encoding.GetString(data,
                                              0,
                                              stringLength);
            }
            catch (ArgumentException exception)
            {
                // Throw an `InvalidDataException` if the data was invalid.
                throw new InvalidDataException("The stream did not contain a valid UTF-8 string.",
                                               exception);
            }
        }

        /// <summary>
        /// Same zero-byte truncation as ToUtf8String, but decoding uses s_asciiEncoding without
        /// wrapping. A byte of 128 or more before the first zero propagates as the decoder's
        /// fallback exception, not as InvalidDataException.
        /// </summary>
        private static string ToAsciiString(byte[] data)
        {
            // Find the index of the first NULL-character.
            int stringLength = data.Length;
            for (int index = 0; index < stringLength; index++)
            {
                if (data[index] == 0)
                {
                    stringLength = index;
                    break;
                }
            }

            // Parse the ASCII string up to the NULL-character.
            // ReSharper disable once AssignNullToNotNullAttribute
            return s_asciiEncoding.GetString(data,
                                             0,
                                             stringLength);
        }

        /// <summary>
        /// Maps one byte to a char only for values 0–127; anything higher throws
        /// InvalidDataException.
        /// </summary>
        private static char ToAsciiChar(int readByte)
        {
            return readByte < 128
                       ? (char) readByte
                       : throw new InvalidDataException("The stream did not contain a valid ASCII string.");
        }

        /// <summary>
        /// Returns the same array unless index equals its length, in which case it returns a copy
        /// four times larger. Example: an 8-element array at index 8 becomes 32 elements, then 128
        /// at index 32. Growth happens only at exactly the full position, so callers must advance
        /// index one step at a time.
        /// </summary>
        private static T[] ExtendArrayIfFull<T>(T[] array,
                                                int index)
        {
            int length = array.Length;
            if (index == length)
            {
                // Resize the array if it's full.
                var resizedArray = new T[length * 4];
                // After this copy the old array, possibly m_valueBuffer, is no longer written by
                // the caller; only the new one is.
                Array.Copy(array,
                           resizedArray,
                           length);
                array = resizedArray;
            }

            return array;
        }

        /// <summary>
        /// Grows the array if it is full, then stores value at index; callers must keep the
        /// returned reference, because it may be a new array.
        /// </summary>
        private static T[] AppendToExtendingArray<T>(T[] array,
                                                     int index,
                                                     T   value)
        {
            array = ExtendArrayIfFull(array,
                                      index);
            array[index] = value;

            return array;
        }

        /// <summary>
        /// Reads exactly count bytes, at most the buffer's 8, into the start of m_valueBuffer and
        /// puts them in machine order. It returns the shared buffer, not a copy.
        /// </summary>
        private byte[] ReadBytes(int count)
        {
            // Read bytes into the buffer.
            this.Stream.ReadExplicit(this.m_valueBuffer,
                                     0,
                                     count);

            // Reorder the bytes in the buffer if the endianness isn't the same as the system's.
            this.ReorderBytes(this.m_valueBuffer,
                              count);

            return this.m_valueBuffer;
        }

        /// <summary>
        /// Async counterpart of ReadBytes with the same shared-buffer contract; the reordering runs
        /// only after the read completes.
        /// </summary>
        private async ValueTask<byte[]> ReadBytesAsync(int               count,
                                                       CancellationToken cancellationToken)
        {
            // Read bytes into the buffer.
            await this.Stream.ReadExplicitAsync(this.m_valueBuffer,
                                                0,
                                                count,
                                                cancellationToken)
                      .ConfigureAwait(false);

            // Reorder the bytes in the buffer if the endianness isn't the same as the system's.
            this.ReorderBytes(this.m_valueBuffer,
                              count);

            return this.m_valueBuffer;
        }

        /// <summary>
        /// Reverses the first count bytes in place when the requested order differs from the
        /// machine's. Example: 12 34 56 78 becomes 78 56 34 12; with count 1 the loop body never
        /// runs.
        /// </summary>
        private void ReorderBytes(byte[] buffer,
                                  int    count)
        {
            if (!this.m_isSystemEndianness)
            {
                // The two indices walk inward and stop when they meet or cross, so an odd middle
                // byte stays put.
                for (int startIndex = 0, endIndex = count - 1; startIndex < endIndex; startIndex++, endIndex--)
                {
                    byte b = buffer[startIndex];
                    buffer[startIndex] = buffer[endIndex];
                    buffer[endIndex]   = b;
                }
            }
        }
    }
}
