using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Provides the ability to import an <see cref="IGalriRaV4File"/> instance into an <see cref="IOuting"/>.
    /// </summary>
    public interface IRecordingImporter {
        /// <summary>
        /// Imports the specified <paramref name="file"/> into a new <see cref="IOuting"/>.
        /// </summary>
        /// <param name="file">The file to import.</param>
        /// <param name="progress">Progress reporting mechanism that reports the position and length of the underlying stream.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>An awaitable task that resolves with the imported <see cref="IOuting"/>.</returns>
        Task<IOuting> ImportAsync(IGalriRaV4File file, IProgress<(long Position, long Length)> progress = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Attempts to import the specified <paramref name="file"/> into the supplied <paramref name="outing"/>.
        /// </summary>
        /// <param name="file">The file to import.</param>
        /// <param name="outing">The <see cref="IOuting"/> to import into.</param>
        /// <param name="channelTagsToIdentifierMap">A dictionary containing channel tags against their channel identifiers.</param>
        /// <param name="progress">Progress reporting mechanism that reports the position and length of the underlying stream.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>An awaitable task that resolves with whether the import succeeded.</returns>
        Task<bool> TryImportAsync(IGalriRaV4File file, IOuting outing, IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap,
            IProgress<(long Position, long Length)> progress = null, CancellationToken cancellationToken = default);
    }
}
