using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines the next channel reading.
    /// </summary>
    public interface IChannelReadingHeader {
        /// <summary>
        /// Indicates the type of channel reading present.
        /// </summary>
        ChannelReadingType ReadingType { get; }

        /// <summary>
        /// Indicates whether the reading header is valid.
        /// </summary>
        bool IsValid { get; }
    }
}
