namespace GalriRa.DataAccess.Extensions
{
    using System.IO;

    using Qualefen.Extensions;
    using Qualefen.IO;

    public static class StreamWriterExtensions
    {
        /// <summary>
        /// Sets the writer position to a given offset relative to <paramref name="origin"/>.
        /// </summary>
        /// <param name="streamWriter">The writer to seek in.</param>
        /// <param name="offset">The offset to seek to, relative to <paramref name="origin"/>.</param>
        /// <param name="origin">The reference <see cref="SeekOrigin"/> point.</param>
        /// <returns>The new writer position.</returns>
        public static long Seek(this IStreamWriter streamWriter, ulong offset, SeekOrigin origin)
        {
            streamWriter.ThrowIfNull(nameof(streamWriter));

            // The unchecked cast wraps offsets above long.MaxValue to negative values, e.g. 2^63
            // becomes -2^63.
            return streamWriter.Seek((long)offset, origin);
        }
    }
}
