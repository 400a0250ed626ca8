using Qualefen;
using System;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for an object that can be used to write files to disk whilst remaining
    /// storage-agnostic.
    /// </summary>
    public interface IFileWriter : IPositionProvider, IDisposable
    {
        /// <summary>
        /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream. 
        /// </summary>
        void Close();

        /// <summary>
        /// Asynchronously clears all buffers for this stream and causes any buffered data to be written to disk.
        /// </summary>
        /// <returns>A task that represents the asynchronous flush operation.</returns>
        System.Threading.Tasks.Task FlushAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Clears all buffers for this stream and causes any buffered data to be written to disk or not.
        /// </summary>
        void Flush(bool flushToDisk = false);

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the 
        /// number of bytes written.
        /// </summary>
        /// <param name="array">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        void Write(byte[] array, int offset, int count);

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the 
        /// number of bytes written.
        /// </summary>
        /// <param name="buffer">This method copies count bytes from buffer to the current stream.</param>
        void Write(ReadOnlySpan<byte> buffer);

        /// <summary>
        /// Asynchronously writes a sequence of bytes to the current stream, 
        /// advances the current position within this stream by the number of bytes written, 
        /// and monitors cancellation requests.
        /// </summary>
        /// <param name="buffer">The region of memory to write data from.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests. The default value is System.Threading.CancellationToken.None.</param>
        /// <returns>A task that represents the asynchronous write operation.</returns>
        System.Threading.Tasks.ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously writes a sequence of bytes to the current stream, 
        /// advances the current position within this stream by the number of bytes written,
        /// and monitors cancellation requests.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests. The default value is System.Threading.CancellationToken.None.</param>
        /// <returns>A task that represents the asynchronous write operation.</returns>
        System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Writes the provided <paramref name="stream"/> to disk.
        /// </summary>
        /// <param name="stream">The stream to write to this <see cref="IFileWriter"/>.</param>
        /// <param name="cancellationToken">
        /// A token used to cancel the operation.
        /// </param>
        /// <returns>A task representing the asynchronous operation.</returns>
        System.Threading.Tasks.Task WriteAsync(System.IO.Stream stream, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the current path where the <see cref="IFileWriter"/> is writing to.
        /// </summary>
        string Path { get; }
    }
}
