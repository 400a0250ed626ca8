/*
 * Writes a keys full box. After skipping the header space and writing version/flags, it writes the
 * key count as a 32-bit value, then one key entry per key in list order. Finally it seeks back to
 * write the header with the measured size. The list order fixes the position of each key, and the
 * ilst writer numbers values by that same position starting at 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataItemKeysBoxWriter
    : IQuickTimeMetadataItemKeysBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;
    private readonly IFullBoxComponentsWriter m_fullBoxComponentsWriter;
    private readonly IQuickTimeMetadataKeyEntryWriter m_quickTimeMetadataKeyEntryWriter;

    public QuickTimeMetadataItemKeysBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        IQuickTimeMetadataKeyEntryWriter quickTimeMetadataKeyEntryWriter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
        m_fullBoxComponentsWriter = fullBoxComponentsWriter ?? throw new ArgumentNullException(nameof(fullBoxComponentsWriter));
        m_quickTimeMetadataKeyEntryWriter = quickTimeMetadataKeyEntryWriter ?? throw new ArgumentNullException(nameof(quickTimeMetadataKeyEntryWriter));

    }

    public void Write(IReadOnlyList<string> metadataKeys, IStreamWriter streamWriter)
    {
        if (metadataKeys is null) throw new ArgumentNullException(nameof(metadataKeys));
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));

        var startOfBoxPosition = streamWriter.Position;
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        m_fullBoxComponentsWriter.Write(streamWriter, 0);

        // The count comes before the entries so a reader knows how many follow. An empty list
        // writes a count of 0 and no entries.
        streamWriter.WriteUnsignedInt((uint)metadataKeys.Count);

        foreach (var key in metadataKeys)
        {
            // Each call checks and writes one key. A null or whitespace key throws partway
            // through, and the keys header is then never written back.
            m_quickTimeMetadataKeyEntryWriter.Write(key, streamWriter);
        }

        // Return to actual size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        // The size spans the header, version/flags, count and every key entry.
        m_standardHeaderWriter.Write("keys", (uint)(position - startOfBoxPosition), streamWriter);

        // Continue to end...
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
