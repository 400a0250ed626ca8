/*
 * Reads a time-to-sample table after version and flags: an entry count, then per entry a sample
 * count and a sample delta, kept in two parallel lists.
 */
using System.Collections.Generic;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class TimeToSampleBoxReader : FullBoxReader<TimeToSampleBox>, ITimeToSampleBoxReader
{
    public TimeToSampleBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    protected override TimeToSampleBox Read(
        [ValidatedNotNull] IStreamReader streamReader, 
        byte version, 
        [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        /*              unsigned int(32)    entry_count;            */
        var entryCount = streamReader.ReadUnsignedInt();

        var sampleCounts = new List<uint>();
        var sampleDeltas = new List<uint>();

        /*              for (i=1; i <= entry_count; i++){
                                unsigned int(32)    sample_count;   */
        for (uint entryIndex = 0; entryIndex < entryCount; entryIndex++)
        {
            // Each entry is 8 bytes with the count first; entries (10, 1024) and (1, 512) describe
            // ten samples lasting 1024 time units each, then one lasting 512.
            sampleCounts.Add(streamReader.ReadUnsignedInt());

            /*                      unsigned int(32)    sample_delta;   }       */
            sampleDeltas.Add(streamReader.ReadUnsignedInt());
        }

        return new TimeToSampleBox(flags, version, entryCount, sampleCounts, sampleDeltas);
    }
}
