/*
 * Writes the body of a sample description full box. It writes the entry count, then passes each
 * sample entry to the injected writer for TSampleEntry. Version and flags are written by the
 * FullBoxWriter base before this body.
 */
using System;
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.DataAccess.Mp4.Writers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class SampleDescriptionBoxWriter<TSampleEntry>
    : FullBoxWriter<SampleDescriptionBox<TSampleEntry>>, ISampleDescriptionBoxWriter<TSampleEntry>
    where TSampleEntry : ISampleEntry
{
    private readonly ISampleEntryWriter<TSampleEntry> m_sampleEntryWriter;

    public SampleDescriptionBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        ISampleEntryWriter<TSampleEntry> sampleEntryWriter)
        : base(standardHeaderWriter, fullBoxComponentsWriter)
    {
        m_sampleEntryWriter = sampleEntryWriter ?? throw new ArgumentNullException(nameof(sampleEntryWriter));

    }
    protected override void WriteFullBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]SampleDescriptionBox<TSampleEntry> box)
    {
        streamWriter.WriteUnsignedInt(box.EntryCount);

        // The loop runs to EntryCount rather than to the list length, so SampleEntries needs at
        // least that many items. An EntryCount of 0 writes only the count.
        for (var i = 0; i < box.EntryCount; i++)
        {
            m_sampleEntryWriter.Write(box.SampleEntries[i], streamWriter);
        }
    }
}
