/*
 * Reads a sample size box after version and flags: a shared sample size and a sample count, then a
 * per-sample size table only when the shared size is zero.
 */
using System.Collections.Generic;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class SampleSizeBoxReader : FullBoxReader<SampleSizeBox>, ISampleSizeBoxReader
{
    public SampleSizeBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    protected override SampleSizeBox Read(
        [ValidatedNotNull] IStreamReader streamReader, 
        byte version, 
        [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        /*              unsigned int(32)    sample_size;        */
        var sampleSize = streamReader.ReadUnsignedInt();

        /*              unsigned int(32)    sample_count;       */
        var sampleCount = streamReader.ReadUnsignedInt();

        /*              if (sample_size==0)
                        { unsigned int(32)   entry_size; }      */
        var entrySizes = new List<uint>();
        // A nonzero sample_size means no table follows and entrySizes stays empty; size 512 with
        // count 1000 reads just 8 bytes, size 0 with count 3 reads 12 more.
        if (sampleSize == 0)
        {
            for (var index = 0; index < sampleCount; index++)
            {
                entrySizes.Add(streamReader.ReadUnsignedInt());
            }
        }

        return new SampleSizeBox(flags, version, sampleSize, sampleCount, entrySizes);
    }
}
