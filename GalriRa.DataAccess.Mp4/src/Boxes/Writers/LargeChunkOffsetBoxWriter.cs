/*
 * Writes the body of a 64-bit chunk offset full box. It writes the chunk count as a 32-bit value,
 * then each offset minus OffsetToSubtract as a 64-bit value.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class LargeChunkOffsetBoxWriter
    : FullBoxWriter<LargeChunkOffsetBox>, ILargeChunkOffsetBoxWriter
{
    /// <summary>
    /// A fixed amount taken off every offset, set once at construction. The default of 0 writes
    /// offsets unchanged.
    /// </summary>
    public uint OffsetToSubtract { get; }

    public LargeChunkOffsetBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        uint offsetToSubtract = 0)
        : base(standardHeaderWriter, fullBoxComponentsWriter)
    {
        OffsetToSubtract = offsetToSubtract;
    }

    protected override void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]LargeChunkOffsetBox box)
    {
        streamWriter.WriteUnsignedInt(box.ChunkCount);

        foreach (var entry in box.ChunkOffsets)
        {
            // For example, an entry of 5000 with OffsetToSubtract set to 1000 writes 4000.
            var chunkOffset = entry - OffsetToSubtract;
            streamWriter.WriteUnsignedLong(chunkOffset);
        }
    }
}
