using GalriRa.DataAccess;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public abstract class ChannelReading : GalriRa.DataAccess.ChannelReading<int>, IChannelReading
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelReading"/>.
        /// </summary>
        /// <param name="channelId">ID of the channel.</param>
        /// <param name="isValid">Whether the value is valid or not.</param>
        protected ChannelReading(int channelId, bool isValid)
        {
            // A concrete reading fixes its channel ID and validity at construction; only value and
            // timestamp are set afterwards.
            ChannelId = channelId;
            IsValid = isValid;
        }

        /// <inheritdoc/>
        public int ChannelId { get; }

        /// <inheritdoc/>
        public bool IsValid { get; }
    }
}
