/*
 * Reads a format version stored as two unsigned 16-bit numbers, major then minor, and returns it
 * with build and revision both set to 0.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class FormatVersionReader : IFormatVersionReader
    {
        public Version Read(IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var majorVersion = streamReader.ReadUnsignedShort();
            var minorVersion = streamReader.ReadUnsignedShort();

            return new Version(majorVersion, minorVersion, 0, 0);
        }
    }
}
