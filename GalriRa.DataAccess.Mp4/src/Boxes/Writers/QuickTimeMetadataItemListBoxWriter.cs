/*
 * Writes an ilst box, which is a plain box without version or flags. It skips the header space,
 * writes one item box per value numbered 1, 2, 3 and so on in enumeration order, then seeks back
 * to write the header with the measured size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataItemListBoxWriter
    : IQuickTimeMetadataItemListBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;
    private readonly IQuickTimeMetadataIdBoxWriter m_quickTimeMetadataIdBoxWriter;

    public QuickTimeMetadataItemListBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IQuickTimeMetadataIdBoxWriter quickTimeMetadataIdBoxWriter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
        m_quickTimeMetadataIdBoxWriter = quickTimeMetadataIdBoxWriter ?? throw new ArgumentNullException(nameof(quickTimeMetadataIdBoxWriter));
    }

    public void Write(IEnumerable<string> metadataValues, IStreamWriter streamWriter)
    {
        if (metadataValues is null) throw new ArgumentNullException(nameof(metadataValues));
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));

        var startOfBoxPosition = streamWriter.Position;
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        // Index starts at 1.
        var key = 1u;

        // Enumeration order decides the numbers. Values ["a", "b"] become item boxes 1 and 2,
        // matching the first and second keys in the keys box. An empty sequence gives an ilst box
        // that holds only its header.
        foreach (var value in metadataValues)
        {
            m_quickTimeMetadataIdBoxWriter.Write(key, value, streamWriter);
            // The number is incremented after each write, so item numbers stay consecutive with no
            // gaps.
            key++;
        }

        // Return to actual size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        // The size includes the ilst header and all item boxes written in the loop.
        m_standardHeaderWriter.Write("ilst", (uint)(position - startOfBoxPosition), streamWriter);

        // Continue to end...
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
