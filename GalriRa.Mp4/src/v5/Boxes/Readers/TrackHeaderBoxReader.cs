/*
 * Parses an ISO base media track header box, following the field layout that the box version
 * selects. It returns the times, track id, duration, an audio flag and the raw width and height.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers
{
    using System.Collections.Generic;
    using System.IO;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using GalriRa.DataAccess.Mp4.Boxes.Readers;
    using Qualefen.IO;

    public class TrackHeaderBoxReader : FullBoxReader<TrackHeaderBox>, ITrackHeaderBoxReader
    {
        public TrackHeaderBoxReader(IFullBoxComponentsReader fullBoxComponentsReader)
            : base(fullBoxComponentsReader)
        {
        }

        protected override TrackHeaderBox ReadBox(BoxMetadata boxMetadata, IStreamReader streamReader, byte version, IReadOnlyList<byte> flags)
        {
            ulong creationTime, modificationTime, duration;
            uint trackId;

            // Version 1 stores the times and duration as 64-bit values. Any other version stores
            // them as 32-bit values, which are widened to ulong.
            if (version == 1)
            {
                creationTime = streamReader.ReadUnsignedLong();
                modificationTime = streamReader.ReadUnsignedLong();
                trackId = streamReader.ReadUnsignedInt();
                streamReader.Seek(4, SeekOrigin.Current); // Skip reserved.
                duration = streamReader.ReadUnsignedLong();
            }
            else
            {
                creationTime = streamReader.ReadUnsignedInt();
                modificationTime = streamReader.ReadUnsignedInt();
                trackId = streamReader.ReadUnsignedInt();
                streamReader.Seek(4, SeekOrigin.Current); // Skip reserved.
                duration = streamReader.ReadUnsignedInt();
            }

            // Skips two reserved 32-bit fields.
            streamReader.Seek(8, SeekOrigin.Current); // Reserved.

            _ = streamReader.ReadShort(); // layer
            _ = streamReader.ReadShort(); // alternate_group
            // This field is the volume in 8.8 fixed point, where 256 means 1.0. A track counts as
            // audio only when the value is exactly 256.
            var isAudio = streamReader.ReadShort() == 256;

            streamReader.Seek(2, SeekOrigin.Current); // Reserved.

            // The transformation matrix has nine 32-bit values, which is 36 bytes.
            streamReader.Seek(36, SeekOrigin.Current); // matrix

            // Width and height are kept as raw 16.16 fixed-point values.
            var width = streamReader.ReadUnsignedInt();
            var height = streamReader.ReadUnsignedInt();

            return new TrackHeaderBox(creationTime, modificationTime, trackId, duration, isAudio, width, height, flags, version);
        }
    }
}
