/*
 * Writes the body of a sample-to-chunk full box. It writes the entry count, then for each entry
 * the first chunk, samples per chunk and sample description index as 32-bit values, taken from
 * three parallel lists.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class SampleToChunkBoxWriter
    : FullBoxWriter<SampleToChunkBox>, ISampleToChunkBoxWriter
{
    public SampleToChunkBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter)
        : base(standardHeaderWriter, fullBoxComponentsWriter)
    {
    }

    protected override void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]SampleToChunkBox box)
    {
        streamWriter.WriteUnsignedInt(box.EntryCount);

        // All three lists are read at the same index up to EntryCount, so each must hold at least
        // EntryCount items.
        for (var i = 0; i < box.EntryCount; i++)
        {
            streamWriter.WriteUnsignedInt(box.FirstChunks[i]);
            streamWriter.WriteUnsignedInt(box.SamplesPerChunks[i]);
            streamWriter.WriteUnsignedInt(box.SampleDescriptionIndexes[i]); 
        }
    }
}
