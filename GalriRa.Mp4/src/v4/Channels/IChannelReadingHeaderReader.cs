using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Reads channel reading header information.
    /// </summary>
    public interface IChannelReadingHeaderReader {
        /// <summary>
        /// Reads the channel reading header information.
        /// </summary>
        /// <param name="reader">The <see cref="IStreamReader"/> instance.</param>
        /// <returns>The initialised <see cref="IChannelReadingHeader"/> instance.</returns>
        IChannelReadingHeader Read(IStreamReader reader);
    }
}
