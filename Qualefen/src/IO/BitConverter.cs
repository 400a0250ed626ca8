/*
 * Exposes the standard System.BitConverter as instance methods so callers can work through
 * IBitConverter instead of the static class. Each GetBytes overload turns a value into its bytes,
 * and each To* method reads a value back from an array at a start index. Before delegating, the
 * readers call ThrowIfInvalid with the byte width of their type, so bad input fails with this
 * class's own messages. ToString(byte[]) runs an equivalent null-or-empty check itself. The class
 * holds no state, and byte order follows the running machine.
 */
namespace Qualefen.IO
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public class BitConverter : IBitConverter
    {
        #region Public methods

        public BitConverter()
        {
        }

        public bool IsLittleEndian
        {
            // Multi-byte results from GetBytes and the To* readers use this machine order, so data
            // moved between platforms may need its bytes reversed.
            get { return System.BitConverter.IsLittleEndian; }
        }

        public long DoubleToInt64Bits(double value)
        {
            return System.BitConverter.DoubleToInt64Bits(value);
        }

        /// <summary>
        ///   Definition of 1 byte in bool
        /// </summary>
        public byte[] GetBytes(bool value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(sbyte value)
        {
            // The cast keeps the bit pattern, so -1 becomes 0xFF in a one-element array; single
            // bytes need no byte-order handling.
            return new [] { (byte)value };
        }

        public byte[] GetBytes(byte value)
        {
            return new [] { value };
        }

        public byte[] GetBytes(char value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(double value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(short value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(int value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(long value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(float value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(ushort value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(uint value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(ulong value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public double Int64BitsToDouble(long value)
        {
            return System.BitConverter.Int64BitsToDouble(value);
        }

        /// <summary>
        ///   Definition of 1 byte (true/false) in bool
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantAssignment")]
        public bool ToBoolean(byte[] value, int startIndex)
        {
            // A width of 1 needs only a non-empty array and a startIndex inside it.
            ThrowIfInvalid(value, startIndex, 1);
            return System.BitConverter.ToBoolean(value, startIndex);
        }

        public sbyte ToSByte(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 1);
            // The cast reinterprets the stored byte, so 0xFF reads back as -1.
            return (sbyte)value[startIndex];
        }

        public byte ToByte(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 1);
            return value[startIndex];
        }

        public char ToChar(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 2);
            return System.BitConverter.ToChar(value, startIndex);
        }

        public double ToDouble(byte[] value, int startIndex)
        {
            // An 8-byte read from a 10-byte array allows startIndex 0 through 2.
            ThrowIfInvalid(value, startIndex, 8);
            return System.BitConverter.ToDouble(value, startIndex);
        }

        public short ToInt16(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 2);
            return System.BitConverter.ToInt16(value, startIndex);
        }

        public int ToInt32(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 4);
            return System.BitConverter.ToInt32(value, startIndex);
        }

        public long ToInt64(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 8);
            return System.BitConverter.ToInt64(value, startIndex);
        }

        public float ToSingle(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 4);
            return System.BitConverter.ToSingle(value, startIndex);
        }

        public string ToString(byte[] value)
        {
            // An empty array is rejected with ArgumentNullException even though it is not null,
            // matching the rule in ThrowIfInvalid.
            if (value == null || value.Length == 0)
            {
                throw new ArgumentNullException("value");
            }

            return System.BitConverter.ToString(value);
        }

        public string ToString(byte[] value, int startIndex)
        {
            // A width of 1 only requires startIndex to point at an existing byte; the text then
            // covers everything from there to the end.
            ThrowIfInvalid(value, startIndex, 1);
            return System.BitConverter.ToString(value, startIndex);
        }

        public string ToString(byte[] value, int startIndex, int length)
        {
            // The requested length serves as the width, so the slice must fit. With a 4-byte array
            // and length 2, startIndex may be 0 through 2.
            ThrowIfInvalid(value, startIndex, length);
            return System.BitConverter.ToString(value, startIndex, length);
        }

        public ushort ToUInt16(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 2);
            return System.BitConverter.ToUInt16(value, startIndex);
        }

        public uint ToUInt32(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 4);
            return System.BitConverter.ToUInt32(value, startIndex);
        }

        public ulong ToUInt64(byte[] value, int startIndex)
        {
            ThrowIfInvalid(value, startIndex, 8);
            return System.BitConverter.ToUInt64(value, startIndex);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shared guard for the readers. It rejects a null or empty array, then an array shorter
        /// than sizeInBytes, then a startIndex that would leave fewer than sizeInBytes bytes to
        /// read.
        /// </summary>
        private static void ThrowIfInvalid(byte[] value, int startIndex, int sizeInBytes)
        {
            if (value == null || value.Length == 0)
            {
                throw new ArgumentNullException("value");
            }

            // This check runs before the index check so a short array gets a length message. For
            // example, a 2-byte array read as 4 bytes would otherwise report a negative maximum
            // index of -2.
            if (value.Length < sizeInBytes)
            {
                throw new ArgumentException(
                    $"{nameof(value)} must have a length of at least {sizeInBytes}.");
            }

            // maxIndex is the last start that still fits the value. With Length 6 and sizeInBytes
            // 4 it is 2, so a startIndex of 3 is refused because it would run past the end.
            var maxIndex = value.Length - sizeInBytes;
            if (startIndex < 0 || startIndex > maxIndex)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(startIndex),
                    $"Must be at least 0 and no greater than {maxIndex}.");
            }
        }

        #endregion
    }
}
