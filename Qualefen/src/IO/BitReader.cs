using System;

namespace Qualefen.IO
{
    /// <summary>
    /// Reads values of any bit width from a byte array, starting at bit <see cref="CurrentIndex"/>.
    /// Big-endian (the default) takes bits from the most significant end of each byte and puts the first bit read
    /// highest in the value; little-endian takes them from the least significant end and puts the first bit lowest.
    /// Signed reads extend the sign of the top bit read.
    /// </summary>
    public class BitReader : IBitReader
    {
        private readonly byte[] m_buffer;

        public BitReader(byte[] buffer, int startIndex = 0, bool isLittleEndian = false)
        {
            m_buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            IsLittleEndian = isLittleEndian;
            CurrentIndex = startIndex;
        }

        public bool IsLittleEndian { get; }

        public int CurrentIndex { get; set; }

        public byte ReadByte(int numberOfBits) => (byte)Read(numberOfBits, 8);

        public short ReadInt16(int numberOfBits) => (short)ReadSigned(numberOfBits, 16);

        public int ReadInt32(int numberOfBits) => (int)ReadSigned(numberOfBits, 32);

        public long ReadInt64(int numberOfBits) => ReadSigned(numberOfBits, 64);

        public ushort ReadUInt16(int numberOfBits) => (ushort)Read(numberOfBits, 16);

        public uint ReadUInt32(int numberOfBits) => (uint)Read(numberOfBits, 32);

        public ulong ReadUInt64(int numberOfBits) => Read(numberOfBits, 64);

        public void Dispose()
        {
        }

        private long ReadSigned(int numberOfBits, int maximumBits)
        {
            ulong value = Read(numberOfBits, maximumBits);

            // Shifting the top bit read up to bit 63 and back copies it into every higher bit.
            int unusedBits = 64 - numberOfBits;
            return numberOfBits == 0 ? 0 : (long)(value << unusedBits) >> unusedBits;
        }

        private ulong Read(int numberOfBits, int maximumBits)
        {
            if (numberOfBits < 0 || numberOfBits > maximumBits)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfBits), $"Must be between 0 and {maximumBits}.");
            }

            if (CurrentIndex < 0 || (long)CurrentIndex + numberOfBits > (long)m_buffer.Length * 8)
            {
                throw new InvalidOperationException("The read goes past the end of the buffer.");
            }

            ulong value = 0;

            for (int i = 0; i < numberOfBits; i++)
            {
                int index = CurrentIndex + i;
                int shift = IsLittleEndian ? index % 8 : 7 - (index % 8);
                ulong bit = (ulong)((m_buffer[index / 8] >> shift) & 1);

                value = IsLittleEndian ? value | (bit << i) : (value << 1) | bit;
            }

            CurrentIndex += numberOfBits;

            return value;
        }
    }
}
