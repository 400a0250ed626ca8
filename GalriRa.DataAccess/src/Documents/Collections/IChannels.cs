using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// Defines the contract for a collection of channels that can be used in an outing.
    /// </summary>
    public interface IChannels : IConcurrentSubDocumentDictionary<string, IChannel>
    {
        /// <summary>
        /// Tries to get the channel that contains the channel with the provided channelTag.
        /// </summary>
        /// <param name="channelTag">The tag for the <see cref="Channel"/>.</param>
        /// <returns>True if the channel was found, otherwise false.</returns>
        (bool exists, IChannel channel) TryGetChannelContainingData(string channelTag);
    }

    /// <summary>
    /// Defines a factory that can be used to create <see cref="IChannels"/> instances.
    /// </summary>
    public interface IChannelsFactory
    {
        /// <summary>
        /// Returns an instance of <see cref="IChannels"/> using the provided collections and dictionaries.
        /// </summary>
        /// <param name="outing">The outing the channel collection will be associated with.</param>
        /// <param name="channels">The collection of channels to populate the entries with.</param>
        IChannels Create(
            IOuting outing,
            IEnumerable<IChannel>? channels = null);
    }
}
