/*
 * Writes the body of a sample size full box. It writes the shared sample size and the sample
 * count, then a 32-bit size per sample, but only when the shared size is 0.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class SampleSizeBoxWriter
    : FullBoxWriter<SampleSizeBox>, ISampleSizeBoxWriter
{
    public SampleSizeBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter)
        : base(standardHeaderWriter, fullBoxComponentsWriter)
    {
    }

    protected override void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]SampleSizeBox box)
    {
        streamWriter.WriteUnsignedInt(box.SampleSize);
        streamWriter.WriteUnsignedInt(box.SampleCount);

        // Any nonzero SampleSize skips the per-sample table. For example, a SampleSize of 512
        // writes only these 8 bytes after version and flags.
        if (box.SampleSize == 0)
        {
            foreach (var sampleSize in box.SampleSizes)
            {
                streamWriter.WriteUnsignedInt(sampleSize);
            }
        }
    }
}
