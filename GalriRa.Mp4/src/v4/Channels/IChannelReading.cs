using GalriRa.DataAccess;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// A single instance of a channel reading header.
    /// </summary>
    public interface IChannelReading : IChannelReading<int> {
        /// <summary>
        /// The identifier of the channel to which this instance belongs.
        /// </summary>
        int ChannelId { get; }

        /// <summary>
        /// Whether the channel reading is a valid integer value that can be applied to <see cref="DataAccess.Documents.IOuting"/> instance.
        /// </summary>
        bool IsValid { get; }
    }
}
