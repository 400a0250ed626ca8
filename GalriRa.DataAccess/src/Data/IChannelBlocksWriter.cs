using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for serializing mixed <see cref="IChannelBlock"/>s.
    /// </summary>
    public interface IChannelBlocksWriter
    {
        /// <summary>
        /// Serializes <paramref name="blocks"/> into a single byte array.
        /// </summary>
        byte[] Serialize(IEnumerable<IChannelBlock> blocks);
    }
}
