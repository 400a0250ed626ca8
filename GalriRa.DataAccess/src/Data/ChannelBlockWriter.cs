using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines a standard implementation mechanism for serializing <see cref="IChannelBlock"/>s.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="IChannelBlock"/> to write</typeparam>
    /// <seealso cref="PeriodicChannelBlockWriter"/>
    public abstract class ChannelBlockWriter<T> : IChannelBlockWriter<T> where T : IChannelBlock
    {
        /// <summary>
        /// Gets the <see cref="IBitConverter"/> for converting primative types to byte arrays.
        /// </summary>
        protected IBitConverter BitConverter { get; }

        /// <inheritdoc />
        public abstract int BlockLength { get; }

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelBlockWriter{T}"/> class.
        /// </summary>
        /// <param name="bitConverter">The <see cref="IBitConverter"/> for converting the serialised value at runtime.</param>
        protected ChannelBlockWriter(IBitConverter bitConverter)
        {
            BitConverter = bitConverter.ThrowIfNull(nameof(bitConverter));
        }

        /// <inheritdoc />
        public virtual byte[] Serialize(T block)
        {
            // The array is sized from BlockLength, so an override of Serialize(block, dest,
            // offset) must write no more than BlockLength bytes.
            var result = new byte[BlockLength];
            Serialize(block, result, 0);
            return result;
        }

        /// <inheritdoc />
        public virtual byte[] Serialize(IReadOnlyList<T> blocks)
        {
            blocks.ThrowIfNull(nameof(blocks));

            // An empty list gives an empty array; with BlockLength 29 and 3 blocks the result is
            // 87 bytes.
            var result = new byte[BlockLength * blocks.Count];
            Serialize(blocks, result, 0);
            return result;
        }

        /// <inheritdoc />
        public abstract void Serialize(T block, byte[] dest, int offset);

        /// <inheritdoc />
        public virtual void Serialize(IReadOnlyList<T> blocks, byte[] dest, int offset)
        {
            blocks.ThrowIfNull(nameof(blocks));
            dest.ThrowIfNull(nameof(dest));

            // Space is checked once for the whole list before anything is written, so a too-small
            // dest is rejected before any byte changes. For example, 2 blocks of 29 bytes need
            // dest.Length - offset of at least 58.
            if (dest.Length - offset < blocks.Count * BlockLength)
            {
                throw new ArgumentException("Not enough space in target array.", nameof(dest));
            }

            foreach (var block in blocks)
            {
                Serialize(block, dest, offset);
                // Blocks are packed contiguously: block n starts at offset + n * BlockLength.
                offset += BlockLength;
            }
        }
    }
}
