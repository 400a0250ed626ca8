/*
 * Copies up to a given number of bytes from one stream to another asynchronously, in buffer-sized
 * chunks.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
// ReSharper disable MemberCanBePrivate.Global

namespace GalriRa.Mp4
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal static class StreamExtensions
    {
        internal const int DefaultBufferSize = 81920;

        internal static async Task CopyToAsync(this Stream stream, Stream destination, long bytes, int bufferSize = DefaultBufferSize, CancellationToken cancellationToken = default)
        {
            long bytesRemaining = bytes;
            
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            var buffer = new Byte[bufferSize];
            int bytesRead;
            // Each read asks for the smaller of the bytes remaining and the buffer length, so it
            // never passes the limit. For example, 100000 bytes with an 81920 buffer reads up to
            // 81920, then up to 18080. A read returning 0 ends the loop early without error.
            while (bytesRemaining > 0 && (bytesRead = await stream.ReadAsync(buffer.AsMemory(0, bytesRemaining < buffer.Length ? (int) bytesRemaining : buffer.Length), cancellationToken).ConfigureAwait(false)) > 0)
            {
                await destination.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken).ConfigureAwait(false);

                bytesRemaining -= bytesRead;
            }
        }
    }
}
