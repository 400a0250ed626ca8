/*
 * Splits a buffer of packed values into a lazy sequence of T. It reads one value after another
 * from offset zero through the base Deserialize, which advances the offset by the size of T.
 */
using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class PeriodicChannelDataReader : ChannelDataReader, IPeriodicChannelDataReader
    {
        /// <inheritdoc />
        public PeriodicChannelDataReader(IBitConverter bitConverter) : base(bitConverter)
        {
        }

        /// <inheritdoc />
        public IEnumerable<T> Deserialize<T>(byte[] buffer) where T : struct
        {
            if (buffer == null || buffer.Length == 0)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            var offset = 0;

            // A trailing partial value throws: a 10-byte buffer read as int yields two values,
            // then offset 8 fails the range check.
            while (offset < buffer.Length)
            {
                var value = Deserialize<T>(buffer, ref offset);
                yield return value;
            }
        }
    }
}
