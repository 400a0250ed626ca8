namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines an <see cref="IChannelBlock"/> stored within a data file.
    /// </summary>
    public interface IFileChannelBlock : IChannelBlock
    {
        /// <summary>
        /// Gets the byte offset from the start of the data file.
        /// </summary>
        long Offset { get; }

        /// <summary>
        /// Gets the length of the block data in bytes.
        /// </summary>
        int DataLength { get; }
    }
}
