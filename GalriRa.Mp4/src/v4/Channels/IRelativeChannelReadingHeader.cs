namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a relative reading header.
    /// </summary>
    public interface IRelativeChannelReadingHeader : IChannelReadingHeader {
        /// <summary>
        /// Specifies the offset to the channel value relative to the last channel readingbeing read.
        /// </summary>
        int ValueOffset { get; }

        /// <summary>
        /// Specifies the relative offset to the channel being read relative to the last channel reading being read.
        /// </summary>
        int ChannelIdOffset { get; }
    }
}
