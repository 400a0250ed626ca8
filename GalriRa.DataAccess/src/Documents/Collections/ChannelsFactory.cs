/*
 * Creates a Channels collection bound to the given outing and seeded with the given channels.
 */
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class ChannelsFactory : IChannelsFactory
    { 
        public IChannels Create(IOuting outing, IEnumerable<IChannel> channels)
        {
            return new Channels(outing, channels);
        }
    }
}
