using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a type that provides the ability to create an instance of <see cref="IChannelWriter" />.
    /// </summary>
    public interface IChannelWriterFactory {
        /// <summary>
        /// Creates an instance of <see cref="IChannelWriter" />.
        /// </summary>
        /// <param name="channelId">The unique identifier associated with the channel.</param>
        /// <param name="channelName">The name of the channel.</param>
        /// <param name="defaultValue">The value used to prepopulate the buffer where the length of a particular channel is less than
        /// the total buffer size.</param>
        /// <param name="channel">An instance of <see cref="IChannel" />.</param>
        /// <param name="outing">An instance of <see cref="IOuting" />.</param>
        /// <param name="bufferSize">The buffer size to apply when instantiating the <see cref="PeriodicChannelWriters" /> instance.</param>
        /// <returns>An instance of <see cref="IChannelWriter" />.</returns>
        IChannelWriter Create(uint channelId, string channelName, int defaultValue, IChannel channel, IOuting outing, uint bufferSize);
    }
}
