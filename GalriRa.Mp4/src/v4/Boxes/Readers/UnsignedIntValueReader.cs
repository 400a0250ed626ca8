namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.IO;

    /// <summary>
    /// Represents an <see cref="UInt32"/> value reader.
    /// </summary>
    public class UnsignedIntValueReader : ValueReader<UInt32>, IUnsignedIntValueReader
    {
        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        protected override UInt32 Read([ValidatedNotNull] IStreamReader streamReader, Int32 length)
        {
            // The length is ignored here; an unsigned 32-bit value is always read.
            return streamReader.ReadUnsignedInt();
        }

        #endregion
    }
}
