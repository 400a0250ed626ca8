namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.IO;

    /// <summary>
    /// Represents an <see cref="UInt64"/> value reader.
    /// </summary>
    public class UnsignedLongValueReader : ValueReader<UInt64>, IUnsignedLongValueReader
    {
        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        protected override UInt64 Read([ValidatedNotNull] IStreamReader streamReader, Int32 length)
        {
            // The length is ignored here; an unsigned 64-bit value is always read.
            return streamReader.ReadUnsignedLong();
        }

        #endregion
    }
}
