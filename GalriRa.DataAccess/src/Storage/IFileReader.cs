using Qualefen;
using System;
using System.IO;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for an object that can be used to read files from disk whilst remaining
    /// storage-agnostic.
    /// </summary>
    public interface IFileReader : IPositionProvider, IDisposable
    {
        /// <summary>
        /// Asynchronously reads a sequence of bytes from the current stream, 
        /// advances the stream position by the number of bytes read, 
        /// and monitors cancellation requests.
        /// </summary>
        /// <param name="buffer">When this method returns, contains the specified byte array 
        /// with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
        /// <returns>A task that represents the asynchronous read operation. 
        /// The value of the TResult parameter contains the number of 
        /// bytes read from the stream, or 0 if the end of the stream has been reached.</returns>
        System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Reads the bytes from the current stream and writes them to another stream, using a specified buffer size.
        /// </summary>
        /// <param name="destination">The stream to which the contents of the current stream will be copied.</param>
        /// <param name="bufferSize">The size, in bytes, of the buffer. This value must be greater than zero. The default size is 81920.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
        /// <returns>A task that represents the asynchronous copy operation.</returns>
        System.Threading.Tasks.Task CopyToAsync(Stream destination, int bufferSize, System.Threading.CancellationToken cancellationToken);
    }
}
