/*
 * Writes a chunk offset full box body: the chunk count, then each offset rebased by a fixed amount
 * given at construction.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class ChunkOffsetBoxWriter : FullBoxWriter<ChunkOffsetBox>, IChunkOffsetBoxWriter
{
    public ChunkOffsetBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        uint offsetToSubtract = 0)
        : base(standardHeaderWriter, fullBoxComponentsWriter) => OffsetToSubtract = offsetToSubtract;

    public uint OffsetToSubtract { get; }

    /// <summary>
    /// ChunkCount is written as stored and is not derived from how many offsets the loop writes.
    /// </summary>
    protected override void WriteFullBox(IStreamWriter streamWriter, ChunkOffsetBox box)
    {
        streamWriter.WriteUnsignedInt(box.ChunkCount);

        foreach (var offset in box.ChunkOffsets)
        {
            // Example: with OffsetToSubtract 1000, a stored offset of 5000 is written as 4000; the
            // default 0 writes offsets unchanged.
            var updatedOffset = offset - OffsetToSubtract;
            streamWriter.WriteUnsignedInt(updatedOffset);
        }
    }
}
