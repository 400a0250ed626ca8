/*
 * Reads a sample-to-chunk table after version and flags: a 32-bit entry count, then three 32-bit
 * fields per entry stored into three parallel lists, so index i of each list belongs to the same
 * entry.
 */
using System.Collections.Generic;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class SampleToChunkBoxReader : FullBoxReader<SampleToChunkBox>, ISampleToChunkBoxReader
{
    public SampleToChunkBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    protected override SampleToChunkBox Read(
        [ValidatedNotNull] IStreamReader streamReader, 
        byte version, 
        [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        /*              unsigned int(32)    entry_count;                    */
        var entryCount = streamReader.ReadUnsignedInt();

        var firstChunks = new List<uint>();
        var samplesCounts = new List<uint>();
        var sampleDescriptionIndexes = new List<uint>();

        /*              for (i=1; i <= entry_count; i++)
                        {   unsigned int(32)    first_chunk;        */
        for (var entryIndex = 0; entryIndex < entryCount; entryIndex++)
        {
            // The fields are interleaved per entry in the file, so these three reads must stay in
            // this order; entryCount 2 consumes 24 bytes.
            firstChunks.Add(streamReader.ReadUnsignedInt());

            /*                      unsigned int(32)    samples_per_chunk;      */
            samplesCounts.Add(streamReader.ReadUnsignedInt());

            /*                      unsigned int(32)    sample_description_index;}  */
            sampleDescriptionIndexes.Add(streamReader.ReadUnsignedInt());
        }

        // entryCount is passed alongside the lists, each of which holds that many items.
        return new SampleToChunkBox(flags, version, entryCount, firstChunks, samplesCounts, sampleDescriptionIndexes);
    }
}
