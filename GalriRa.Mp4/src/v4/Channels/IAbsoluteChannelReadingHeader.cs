namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines an absolute reading header.
    /// </summary>
    public interface IAbsoluteChannelReadingHeader : IChannelReadingHeader {
        /// <summary>
        /// The channel identifier.
        /// </summary>
        uint ChannelId { get; }
    }
}
