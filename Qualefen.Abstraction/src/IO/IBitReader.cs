using System;
using Autofac.Features.OwnedInstances;

namespace Qualefen.IO {
    /// <summary>
    /// Represents a facility to read bits as primitive types from a source.
    /// </summary>
    public interface IBitReader : IDisposable {
        /// <summary>
        /// Gets a value indicating whether the current platform is little endian.
        /// </summary>
        bool IsLittleEndian {
            // IsLittleEndian decides how the bits read are arranged into wider values.
            get;
        }
        /// <summary>
        /// Gets or sets the current index from where the next value is read.
        /// </summary>
        int CurrentIndex {
            // CurrentIndex counts bits, since reads take a bit count.
            get;
            set;
        }
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into a byte.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        byte ReadByte(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into a Int16.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        short ReadInt16(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into an Int32.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        int ReadInt32(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into an Int64.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        long ReadInt64(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into a UInt16.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        ushort ReadUInt16(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into a UInt32.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        uint ReadUInt32(int numberOfBits);
        /// <summary>
        /// Reads the specified number of bits from the current index of the buffer into a UInt64.
        /// </summary>
        /// <param name="numberOfBits">The number of bits to read.</param>
        /// <returns>The value read.</returns>
        ulong ReadUInt64(int numberOfBits);
    }

    /// <summary>
    /// The caller owns the Owned wrapper and must dispose it to release the reader.
    /// </summary>
    public delegate Owned<IBitReader> BitReaderFactory(byte[] buffer);

    /// <summary>
    /// Reading begins at startIndex and not at zero.
    /// </summary>
    public delegate Owned<IBitReader> BitReaderWithStartIndexFactory(byte[] buffer, int startIndex);
}
