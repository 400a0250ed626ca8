namespace GalriRa.DataAccess.Extensions
{
    using System.IO;

    using Qualefen.Extensions;
    using Qualefen.IO;

    public static class StreamReaderExtensions
    {
        /// <summary>
        /// Sets the reader position to a given offset relative to <paramref name="origin"/>.
        /// </summary>
        /// <param name="streamReader">The reader to seek in.</param>
        /// <param name="offset">The offset to seek to, relative to <paramref name="origin"/>.</param>
        /// <param name="origin">The reference <see cref="SeekOrigin"/> point.</param>
        /// <returns>The new reader position.</returns>
        public static long Seek(this IStreamReader streamReader, ulong offset, SeekOrigin origin)
        {
            streamReader.ThrowIfNull(nameof(streamReader));

            // The unchecked cast wraps offsets above long.MaxValue to negative values, e.g. 2^63
            // becomes -2^63.
            return streamReader.Seek((long)offset, origin);
        }
    }
}
