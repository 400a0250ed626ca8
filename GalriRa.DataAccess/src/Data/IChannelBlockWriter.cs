using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for serializing <see cref="IChannelBlock"/>s.
    /// </summary>
    /// <typeparam name="TBlock">The type of <see cref="IChannelBlock"/> to write.</typeparam>
    public interface IChannelBlockWriter<in TBlock> where TBlock : IChannelBlock
    {
        /// <summary>
        /// Serializes a single block.
        /// </summary>
        byte[] Serialize(TBlock block);

        /// <summary>
        /// Serializes a single block into <paramref name="dest"/> at <paramref name="offset"/>.
        /// </summary>
        void Serialize(TBlock block, byte[] dest, int offset);

        /// <summary>
        /// Serializes a list of blocks.
        /// </summary>
        byte[] Serialize(IReadOnlyList<TBlock> blocks);

        /// <summary>
        /// Serializes a list of blocks into <paramref name="dest"/> at <paramref name="offset"/>.
        /// </summary>
        void Serialize(IReadOnlyList<TBlock> blocks, byte[] dest, int offset);

        /// <summary>
        /// Gets the length of a serialized block in bytes.
        /// </summary>
        int BlockLength { get; }
    }
}
