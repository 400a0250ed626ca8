/*
 * Reads a header box's content as two unsigned 16-bit numbers, major then minor, and returns them
 * as a Version.
 */
namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using Qualefen.IO;

    /// <summary>
    /// Represents an <see cref="HeaderBox"/> reader.
    /// </summary>
    public class HeaderBoxReader : IHeaderBoxReader
    {
        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        public HeaderBox? Read(BoxMetadata boxHeaderMetadata, IStreamReader streamReader)
        {
            if (boxHeaderMetadata == null)
            {
                throw new ArgumentNullException(nameof(boxHeaderMetadata));
            }

            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The seek to the content start keeps the result independent of where earlier reads
            // left the shared stream.
            streamReader.Position = (Int64)boxHeaderMetadata.ContentOffset;
            UInt16 majorVersionNumber = streamReader.ReadUnsignedShort();
            UInt16 minorVersionNumber = streamReader.ReadUnsignedShort();

            // UInt16 values are never negative, so the Version constructor's range check cannot
            // fail here; for example, values 2 and 1 give version 2.1.
            return new HeaderBox(new Version(majorVersionNumber, minorVersionNumber));
        }

        #endregion
    }
}
