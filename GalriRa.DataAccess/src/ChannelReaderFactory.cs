using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Factory for creating <see cref="IChannelReader"/>s.
    /// </summary>
    public delegate IChannelReader ChannelReaderFactory(string channelTag, IOuting outing);
}
