using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// Defines the contract for a collection of bitfield channels that can be used in an outing.
    /// </summary>
    public interface IBitFieldChannels : IConcurrentSubDocumentDictionary<string, IBitFieldChannel>
    {
        /// <summary>
        /// Tries to get the channel that contains the bitfield entries with the provided bitfieldChannelTag.
        /// </summary>
        /// <param name="bitFieldChannelTag">The tag for the <see cref="BitFieldEntry"/>.</param>
        /// <returns>True if the bitfield channel was found, otherwise false.</returns>
        (bool exists, IBitFieldChannel bitFieldChannel) TryGetChannelContainingData(string bitFieldChannelTag);
    }

    /// <summary>
    /// Defines a factory that can be used to create <see cref="IBitFieldChannels"/> instances.
    /// </summary>
    public interface IBitFieldChannelsFactory
    {
        /// <summary>
        /// Returns an instance of <see cref="IBitFieldChannels"/> using the provided bitfield channels.
        /// </summary>
        /// <param name="outing">The outing the bitfield channel collection will be associated with.</param>
        /// <param name="bitFieldChannels">The collection of bitfield channels to populate the entries with.</param>
        IBitFieldChannels Create(
            IOuting outing,
            IEnumerable<IBitFieldChannel>? bitFieldChannels = null);
    }
}
