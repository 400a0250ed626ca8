using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.IO;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// A type that can read channel readings from a <see cref="SampleContainerBox">"marl" box</see>.
    /// </summary>
    public interface IChannelReadingsReader {
        /// <summary>
        /// Reads all channel readings and adds them to an outing.
        /// </summary>
        /// <param name="reader">The <see cref="IStreamReader"/> instance wrapping the input stream to read.</param>
        /// <param name="chunks">The chunks to read.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <param name="progress">Progress reporting mechnism with a supplying that reports the position and length of the underlying stream.</param>
        /// <returns>An awaitable task to signal when the sequence has been completed.</returns>
        /// <remarks>Supports stream types that do not guarantee backing buffers (e.g. pipes).</remarks>
        Task ReadAsync(IStreamReader reader, IReadOnlyList<Chunk> chunks, IProgress<(long Position, long Length)> progress = null, System.Threading.CancellationToken cancellationToken = default);
    }
}
