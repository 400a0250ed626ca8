/*
 * Writes a sample table box as a fixed sequence of child boxes, each written by its own injected
 * writer. The order is sample description, time-to-sample, sample-to-chunk, sample size, then
 * chunk offset. A ChunkOffsetBox goes to the 32-bit offset writer and a LargeChunkOffsetBox goes
 * to the 64-bit one. If ChunkOffset is neither type, including null, no offset box is written.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class SampleTableBoxWriter<TSampleEntry>
    : BoxWriter<SampleTableBox<TSampleEntry>>, ISampleTableBoxWriter<TSampleEntry>
    where TSampleEntry : ISampleEntry
{
    /// <summary>
    /// This writer is typed on TSampleEntry like the table itself, while the other child writers
    /// are not generic.
    /// </summary>
    private readonly ISampleDescriptionBoxWriter<TSampleEntry> m_sampleDescriptionBoxWriter;

    private readonly ITimeToSampleBoxWriter m_timeToSampleBoxWriter;
    private readonly ISampleSizeBoxWriter m_sampleSizeBoxWriter;
    private readonly ISampleToChunkBoxWriter m_sampleToChunkBoxWriter;

    private readonly IChunkOffsetBoxWriter m_chunkOffsetBoxWriter;
    /// <summary>
    /// Both offset writers are required at construction, although each box uses at most one of
    /// them.
    /// </summary>
    private readonly ILargeChunkOffsetBoxWriter m_largeChunkOffsetBoxWriter;

    public SampleTableBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        ISampleDescriptionBoxWriter<TSampleEntry> sampleDescriptionBoxWriter,
        ITimeToSampleBoxWriter timeToSampleBoxWriter,
        ISampleToChunkBoxWriter sampleToChunkBoxWriter,
        ISampleSizeBoxWriter sampleSizeBoxWriter,
        IChunkOffsetBoxWriter chunkOffsetBoxWriter, 
        ILargeChunkOffsetBoxWriter largeChunkOffsetBoxWriter)
        : base(standardHeaderWriter)
    {
        // Every child writer is checked for null here, so WriteBox calls them without checks.
        m_sampleDescriptionBoxWriter = sampleDescriptionBoxWriter.ThrowIfNull(nameof(sampleDescriptionBoxWriter));
        m_timeToSampleBoxWriter = timeToSampleBoxWriter.ThrowIfNull(nameof(timeToSampleBoxWriter));
        m_sampleToChunkBoxWriter = sampleToChunkBoxWriter.ThrowIfNull(nameof(sampleToChunkBoxWriter));
        m_sampleSizeBoxWriter = sampleSizeBoxWriter.ThrowIfNull(nameof(sampleSizeBoxWriter));
        m_chunkOffsetBoxWriter = chunkOffsetBoxWriter.ThrowIfNull(nameof(chunkOffsetBoxWriter));
        m_largeChunkOffsetBoxWriter = largeChunkOffsetBoxWriter.ThrowIfNull(nameof(largeChunkOffsetBoxWriter));
    }

    protected override void WriteBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]SampleTableBox<TSampleEntry> box)
    {
        // The order of these calls is the order in which the child boxes appear in the output.
        m_sampleDescriptionBoxWriter.Write(streamWriter, box.SampleDescription);
        m_timeToSampleBoxWriter.Write(streamWriter, box.TimeToSample);
        m_sampleToChunkBoxWriter.Write(streamWriter, box.SampleToChunk);
        m_sampleSizeBoxWriter.Write(streamWriter, box.SampleSize);

        // The pattern tests the runtime type. A null ChunkOffset matches neither test, so the
        // table then ends after the sample size box.
        if (box.ChunkOffset is ChunkOffsetBox co)
        {
            m_chunkOffsetBoxWriter.Write(streamWriter, co);
            // Returning here guarantees that at most one offset box is written.
            return;
        }

        if (box.ChunkOffset is LargeChunkOffsetBox lco)
        {
            m_largeChunkOffsetBoxWriter.Write(streamWriter, lco);
        }
    }
}
