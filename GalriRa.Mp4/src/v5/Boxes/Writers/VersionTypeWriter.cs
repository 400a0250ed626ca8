/*
 * Writes a Version as three 16-bit values, major, minor and revision in that order, after checking
 * both arguments for null. Each component is cast to ushort, so version 1.2.3 becomes the values
 * 1, 2 and 3.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class VersionTypeWriter : IVersionTypeWriter
    {
        /// <inheritdoc />
        public void Write(Version version, IStreamWriter streamWriter)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteUnsignedShort((ushort)version.Major);
            streamWriter.WriteUnsignedShort((ushort)version.Minor);
            streamWriter.WriteUnsignedShort((ushort)version.Revision);
        }
    }
}
