using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// A repository of channel writers.
    /// </summary>
    public interface IChannelWriterRepository {
        /// <summary>
        /// All available <see cref="IChannelWriter"/> instances. 
        /// </summary>
        IReadOnlyCollection<IChannelWriter> Writers { get; }

        /// <summary>
        /// Populates the repository with writers for each unique channel identifier parsed from the <see cref="IGalriRaV4File"/> and
        /// <paramref name="channelProperties"/> instances.
        /// </summary>
        /// <param name="outing">The <see cref="IOuting"/> instance that accommodates all of the channel instances created for the writers.</param>
        /// <param name="channelTagsToIdentifiersMap">A dictionary that containts channel instances against their unique identifiers.</param>
        /// <param name="channelProperties">An <see cref="IReadOnlyList{IChannelProperties}"/> that contains channel details.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        void PopulateWriters(DataAccess.Documents.IOuting outing, IReadOnlyDictionary<string, uint> channelTagsToIdentifiersMap, IReadOnlyList<IChannelProperties> channelProperties, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous method that will stop all initialised channel writers in the <see cref="IChannelWriterRepository"/> instance.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="System.Threading.CancellationToken"/> that can be used to cancel the stop operation.</param>
        /// <returns>It's *parent* channel tag associated with channel identifier if the channel has supporting period, otherwise null.</returns>
        System.Threading.Tasks.Task<IEnumerable<string>> StopWritersAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Method that will stop all initialised channel writers in the <see cref="IChannelWriterRepository"/> instance.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="System.Threading.CancellationToken"/> that can be used to cancel the stop operation.</param>
        /// <returns>It's *parent* channel tag associated with channel identifier if the channel has supporting period, otherwise null.</returns>
        IEnumerable<string> StopWriters(System.Threading.CancellationToken cancellationToken = default);
    }
}
