/*
 * Builds a BitFieldChannels collection for an outing; a null channel list leaves the collection
 * empty.
 */
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class BitFieldChannelsFactory : IBitFieldChannelsFactory
    { 
        public IBitFieldChannels Create(IOuting outing, IEnumerable<IBitFieldChannel> bitFieldChannels)
        {
            return new BitFieldChannels(outing, bitFieldChannels);
        }
    }
}
