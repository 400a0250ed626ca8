using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// A factory that produces <see cref="IChannelWriter"/> instances for aperiodic channels.
    /// </summary>
    /// <param name="channelId">The identifier of the channel.</param>
    /// <param name="channelName">The name of the channel.</param>
    /// <param name="defaultValue">The value used to prepopulate the buffer where the length of a particular channel is less than
    /// the total buffer size.</param>
    /// <param name="channelTag">The tag associated with the channel on the <see cref="IGalriRaV4File"/> instance being parsed.</param>
    /// <param name="outing">An instance of <see cref="IOuting"/>.</param>
    /// <param name="bufferSize">The buffer size to apply when instantiating the <see cref="IChannelWriter"/> instance.</param>
    public delegate IChannelWriter AperiodicChannelWriterFactory(uint channelId, string channelName, int defaultValue, string channelTag, IOuting outing, uint bufferSize);
}
