using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.IO
{
    /// <summary>
    /// Contains methods to extend stream functionality.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Copy in 80k blocks, the same size as the Stream default value.
        /// </summary>
        private const int m_bufferSize = 81920;

        /// <summary>
        /// Reads the given number of bytes from the specified stream.
        /// If the stream is too short, an exception is thrown.
        /// Try catch the InvalidDataException type once your done.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="buffer">Buffer.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="count">Count.</param>
        public static void ReadExplicit(this Stream stream, byte[] buffer, int offset, int count)
        {
            // Argument check
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Stream.Read may return fewer bytes than asked, so loop until count reaches zero.
            while (count > 0)
            {
                // Offset and count are not checked here; Stream.Read rejects invalid ranges.
                int read = stream.Read(buffer, offset, count);

                if (read == 0)
                {
                    // A zero read means end of stream before count bytes arrived; bytes already
                    // read stay in the buffer.
                    throw new InvalidDataException("The stream is too short.");
                }

                // Example: count 10, first read returns 4, so offset moves by 4 and 6 bytes
                // remain.
                offset += read;
                count -= read;
            }
        }

        /// <summary>
        /// Reads asynchronously the given number of bytes from the specified stream.
        /// If the stream is too short, an exception is thrown.
        /// Try catch the InvalidDataException type once your done.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="buffer">Buffer.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="count">Count.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A task.</returns>
        public static async Task ReadExplicitAsync(this Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken = default)
        {
            // Argument check
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            while (count > 0)
            {
                // Cancellation is passed to each read; a cancelled read throws and leaves the
                // buffer partly filled.
                int read = await stream.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);

                if (read == 0)
                {
                    throw new InvalidDataException("The stream is too short.");
                }

                offset += read;
                count -= read;
            }
        }

        /// <summary>
        /// Overload for <see cref="Stream.CopyToAsync(Stream, int, CancellationToken)" />
        /// that takes a cancellation token.
        /// </summary>
        /// <param name="stream">Source stream.</param>
        /// <param name="destination">Destination stream.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task"/>.</returns>
        public static Task CopyToAsync(this Stream stream, Stream destination, CancellationToken cancellationToken)
        {
            // Argument checks.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Uses the same 81920-byte buffer as Stream's own default copy. A null destination is
            // left to Stream.CopyToAsync to reject.
            return stream.CopyToAsync(destination, m_bufferSize, cancellationToken);
        }
    }
}
