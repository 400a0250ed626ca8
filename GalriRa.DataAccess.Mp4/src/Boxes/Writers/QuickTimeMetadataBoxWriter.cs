/*
 * Writes a meta box for a dictionary of string metadata. After skipping the header space and
 * writing version/flags, it writes three child boxes at the current position: an hdlr box with
 * handler type "mdta", a keys box of the dictionary keys, and an ilst box of the values. It then
 * seeks back to write the meta header with the total size. Keys and values are paired only by
 * position: the n-th value's item box is numbered n, starting at 1, and the n-th key entry is
 * written n-th. This relies on the dictionary enumerating Keys and Values in matching order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataBoxWriter
    : IQuickTimeMetadataBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;
    private readonly IFullBoxComponentsWriter m_fullBoxComponentsWriter;

    /// <summary>
    /// Child writers for the three nested boxes. Write calls them in a fixed order.
    /// </summary>
    private readonly IHandlerReferenceBoxWriter m_handlerReferenceBoxWriter;
    private readonly IQuickTimeMetadataItemKeysBoxWriter m_quickTimeMetadataItemKeysBoxWriter;
    private readonly IQuickTimeMetadataItemListBoxWriter m_quickTimeMetadataItemListBoxWriter;

    public QuickTimeMetadataBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        IHandlerReferenceBoxWriter handlerReferenceBoxWriter,
        IQuickTimeMetadataItemKeysBoxWriter quickTimeMetadataItemKeysBoxWriter,
        IQuickTimeMetadataItemListBoxWriter quickTimeMetadataItemListBoxWriter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
        m_fullBoxComponentsWriter = fullBoxComponentsWriter ?? throw new ArgumentNullException(nameof(fullBoxComponentsWriter));
        m_handlerReferenceBoxWriter = handlerReferenceBoxWriter ?? throw new ArgumentNullException(nameof(handlerReferenceBoxWriter));
        m_quickTimeMetadataItemKeysBoxWriter = quickTimeMetadataItemKeysBoxWriter ?? throw new ArgumentNullException(nameof(quickTimeMetadataItemKeysBoxWriter));
        m_quickTimeMetadataItemListBoxWriter = quickTimeMetadataItemListBoxWriter ?? throw new ArgumentNullException(nameof(quickTimeMetadataItemListBoxWriter));
    }

    public void Write(IReadOnlyDictionary<string, string> metadata, IStreamWriter streamWriter)
    {
        if (metadata is null) throw new ArgumentNullException(nameof(metadata));
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));

        var startOfBoxPosition = streamWriter.Position;
        // Leaves room for the meta header, which is written last once its size is known.
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        m_fullBoxComponentsWriter.Write(streamWriter, 0);
        // The handler box goes first inside meta, directly after version and flags.
        m_handlerReferenceBoxWriter.Write("mdta", streamWriter);

        // Keys are copied into a list because the keys writer takes an IReadOnlyList. An empty
        // dictionary gives a keys box with count 0.
        m_quickTimeMetadataItemKeysBoxWriter.Write(metadata.Keys.ToList(), streamWriter);
        // The ilst writer numbers the values from 1 in enumeration order, and these numbers line
        // up with the key order written just above.
        m_quickTimeMetadataItemListBoxWriter.Write(metadata.Values, streamWriter);

        // Return to actual size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        // The size covers the meta header, version/flags and all three nested boxes.
        m_standardHeaderWriter.Write("meta", (uint)(position - startOfBoxPosition), streamWriter);

        // Continue to end...
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
