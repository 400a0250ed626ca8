/*
 * Writes the body of a time-to-sample full box. It writes the entry count, followed by one sample
 * count and sample delta pair per entry.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class TimeToSampleBoxWriter
    : FullBoxWriter<TimeToSampleBox>, ITimeToSampleBoxWriter
{
    public TimeToSampleBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter)
        : base (standardHeaderWriter, fullBoxComponentsWriter)
    {
    }

    protected override void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]TimeToSampleBox box)
    {
        streamWriter.WriteUnsignedInt(box.EntryCount);

        // Each pair comes from two parallel lists at the same index. For example, an EntryCount of
        // 2 writes 4 + 2 × 8 = 20 bytes.
        for (var i = 0; i < box.EntryCount; i++)
        {
            streamWriter.WriteUnsignedInt(box.SampleCounts[i]);
            streamWriter.WriteUnsignedInt(box.SampleDeltas[i]);
        }
    }
}
