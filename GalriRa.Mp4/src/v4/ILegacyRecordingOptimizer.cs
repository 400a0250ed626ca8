using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Provides the ability to optimise legacy recording files.
    /// </summary>
    public interface ILegacyRecordingOptimizer {
        /// <summary>
        /// Determines whether the specified <paramref name="mp4File"/> can be optimised.
        /// </summary>
        /// <param name="mp4File">The file to check.</param>
        /// <returns>Whether the file can be optimised.</returns>
        bool IsOptimizable(IMp4File mp4File);

        /// <summary>
        /// Optimises the file at the specified <paramref name="filePath"/>.
        /// </summary>
        /// <param name="filePath">The path to the file.</param>
        /// <param name="rootBoxes">The root boxes of the file.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>An awaitable task that resolves with whether the operation succeeded.</returns>
        Task<bool> OptimizeAsync(string filePath, IReadOnlyBoxMetadataCollection rootBoxes, CancellationToken cancellationToken = default);

        /// <summary>
        /// Optimises the specified <paramref name="mp4File"/>.
        /// </summary>
        /// <param name="mp4File">The file to optimise.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>An awaitable task that resolves with whether the operation succeeded.</returns>
        [Obsolete("Use OptimizeAsync(string, IReadOnlyBoxMetadataCollection, ...) instead.")]
        Task<bool> OptimizeAsync(IMp4File mp4File, CancellationToken cancellationToken = default);
    }
}
