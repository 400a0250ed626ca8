/*
 * Reads three unsigned 16-bit values from the stream and builds a Version from them.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers
{
    using System;
    using Qualefen.IO;

    public class VersionTypeReader : IVersionTypeReader
    {
        public Version Read(IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var major = streamReader.ReadUnsignedShort();
            var minor = streamReader.ReadUnsignedShort();
            var build = streamReader.ReadUnsignedShort();

            // The third value is stored in Version's revision slot, and build is set to 0. For
            // example, 5, 2 and 17 give 5.2.0.17.
            return new Version(major, minor, 0, build);
        }
    }
}
