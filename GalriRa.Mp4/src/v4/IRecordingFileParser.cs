using System.Threading.Tasks;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// A parser that converts an Mp4 file into <see cref="IGalriRaV4File"/> instance.
    /// </summary>
    public interface IRecordingFileParser {
        /// <summary>
        /// Attempts to parse the specified <paramref name="filePath"/> and convert it into an <see cref="IGalriRaV4File"/> instance.
        /// </summary>
        /// <param name="filePath">File path to the Mp4 file being loaded.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>
        /// An awaitable task that resolves with a boolean to indicate success or failure of the operation and the resulting
        /// <see cref="IGalriRaV4File"/> instance if resolution succeeds.
        /// </returns>
        Task<(bool Success, IGalriRaV4File File)> TryParseAsync(string filePath, System.Threading.CancellationToken cancellationToken = default);
    }
}
