namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.IO;

    /// <summary>
    /// Represents a <see cref="String"/> value reader.
    /// </summary>
    public class StringValueReader : ValueReader<String>, IStringValueReader
    {
        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        protected override String Read([ValidatedNotNull] IStreamReader streamReader, Int32 length)
        {
            // The length is the fixed byte count taken from the value's type code.
            return streamReader.ReadUtf8String(length);
        }

        #endregion
    }
}
