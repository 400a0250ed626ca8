using System.Collections.Generic;
using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Builds an instance of <see cref="IChannelReadingsReader"/>.
    /// </summary>
    /// <param name="channelWriters">A collection of initialised, active <see cref="IChannelWriter"/> instances.</param>
    /// <param name="outingUpdaterCache">A cache of outing properties.</param>
    public delegate IChannelReadingsReader ChannelReadingsReaderFactory(IEnumerable<IChannelWriter> channelWriters, IOutingUpdaterCache outingUpdaterCache);
}
