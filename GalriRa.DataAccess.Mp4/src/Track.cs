/*
 * Immutable record that bundles one track's name, offset and chunk list with the boxes read for
 * it; the edit list box is held only when the track has one.
 */
using System.Collections.Generic;
using System.Text;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4
{
    [ExcludeFromCodeCoverage]
    public record Track(string Name, double Offset, IReadOnlyList<Chunk> Chunks, BoxMetadata TrackBoxMetadata, MediaHeaderBox MediaHeaderBox, TimeToSampleBox TimeToSampleBox, SampleSizeBox SampleSizeBox, BaseChunkOffsetBox BaseChunkOffsetBox, [CanBeNull] EditListBox EditListBox = null)
    {
        /// <summary>
        /// The sample count is taken from the sample size box, not counted from the chunks.
        /// </summary>
        public uint SampleCount => SampleSizeBox.SampleCount;

        /// <summary>
        /// Builds "Track { ... }" with the record's PrintMembers, and adds the space before the
        /// closing brace only when PrintMembers reports that it wrote members.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Track");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
    }
}
