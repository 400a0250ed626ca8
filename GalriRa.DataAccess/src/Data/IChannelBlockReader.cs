namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for deserializing <see cref="IChannelBlock"/>s.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="IChannelBlock"/> to read.</typeparam>
    public interface IChannelBlockReader<T> where T : IChannelBlock
    {
        /// <summary>
        /// Gets the size of a serialized block in bytes.
        /// </summary>
        int BlockSize { get; }

        /// <summary>
        /// Deserializes a block from <paramref name="buffer"/> starting at <paramref name="offset"/>.
        /// </summary>
        T Deserialize(byte[] buffer, int offset);
    }
}
