/*
 * Writes the body of a track header full box. A version-specific block comes first. Version 1
 * writes the creation time, modification time and duration as 64-bit values, and version 0 writes
 * them as 32-bit values after checking that they fit. Both versions put the track id and a zero
 * reserved word between the times and the duration. The rest is shared: reserved zeros, layer,
 * alternate group, a volume set only for audio tracks, the nine-entry matrix, then width and
 * height as 32-bit values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="TrackHeaderBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "In the interests of layout consistency.")]
    public class TrackHeaderBoxWriter : FullBoxWriter<TrackHeaderBox>, ITrackHeaderBoxWriter
    {
        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        public TrackHeaderBoxWriter(
            IStandardHeaderWriter standardHeaderWriter,
            IFullBoxComponentsWriter fullBoxComponentsWriter
        ) :
            base(standardHeaderWriter, fullBoxComponentsWriter)
        {
        }

        /// <inheritdoc/>
        protected override void WriteFullBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] TrackHeaderBox box)
        {
            if (box.Version == 1)
            {
                WriteVersion1Box(streamWriter, box);
            }
            else if (box.Version == 0)
            {
                WriteVersion0Box(streamWriter, box);
            }
            else
            {
                // Any version other than 0 or 1 throws before any of the shared fields that follow
                // are written.
                throw new ArgumentException($"Unrecognised track header box version: {box.Version}", "box");
            }


            // Reserved, 2 x 32-bit values (0)
            streamWriter.WriteUnsignedLong(0);

            // layer
            streamWriter.WriteShort(0);

            // alternate_group
            streamWriter.WriteShort(0);

            // volume, 0x0100 means it's full volume (audio track)
            streamWriter.WriteShort((short)(box.TrackIsAudio ? 0x0100 : 0x0000));

            // Reserved, 16-bit value (0)
            streamWriter.WriteUnsignedShort(0);

            // transformation matrix in 3x3 co-ordinates, the below in integer co-ordinates.
            // the last is in fixed point.
            // 65536  0      0
            // 0      65536  0
            // 0      0      1 << 30
            foreach (int value in m_matrix)
            {
                // Each of the nine entries is written as a signed 32-bit value, so the matrix
                // takes 36 bytes and is the same for every track.
                streamWriter.WriteInt(value);
            }

            // width
            streamWriter.WriteUnsignedInt(box.Width);

            // height
            streamWriter.WriteUnsignedInt(box.Height);
        }

        private static void WriteVersion1Box(IStreamWriter streamWriter, TrackHeaderBox box)
        {
            streamWriter.WriteUnsignedLong(box.CreationTime);
            streamWriter.WriteUnsignedLong(box.ModificationTime);
            // TrackID is 32 bits in both versions; only the times and duration change width.
            streamWriter.WriteUnsignedInt(box.TrackID);

            // Reserver 32 bits (0)
            streamWriter.WriteUnsignedInt(0);

            streamWriter.WriteUnsignedLong(box.Duration);
        }

        private static void WriteVersion0Box(IStreamWriter streamWriter, TrackHeaderBox box)
        {
            // All three checks run before the first write, so an oversized value leaves nothing of
            // this block in the stream; version 1 has no such limit because its times are written
            // at 64 bits.
            if (box.CreationTime > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Creation Time is too large for a Version 0 header.");
            }

            if (box.ModificationTime > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Modification Time is too large for a Version 0 header.");
            }

            if (box.Duration > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Duration is too large for a Version 0 header.");
            }

            // Version 0 holds the times as 32-bit values, need to cast to this
            streamWriter.WriteUnsignedInt((uint)box.CreationTime);
            streamWriter.WriteUnsignedInt((uint)box.ModificationTime);
            streamWriter.WriteUnsignedInt(box.TrackID);

            // Reserved 32 bits (0)
            streamWriter.WriteUnsignedInt(0);

            streamWriter.WriteUnsignedInt((uint)box.Duration);
        }

        /// <summary>
        /// No code here modifies this array, so every call writes the same values, in array order,
        /// which is row order for the 3x3 matrix.
        /// </summary>
        private readonly int[] m_matrix = { 0x00010000, 0000000000, 0000000000, 0000000000, 0x00010000, 0000000000, 0000000000, 0000000000, 0x40000000 };
    }
}
