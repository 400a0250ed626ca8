/*
 * Writes one item box inside an ilst box. The box type is the numeric key rather than a
 * four-character code, and the content is a single data box holding the string value. It skips the
 * header space, writes the data box, then seeks back to write the header with the measured size.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataIdBoxWriter
    : IQuickTimeMetadataIdBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;
    private readonly IQuickTimeMetadataItemStringDataBoxWriter m_quickTimeMetadataItemStringDataBoxWriter;

    public QuickTimeMetadataIdBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IQuickTimeMetadataItemStringDataBoxWriter quickTimeMetadataItemStringDataBoxWriter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
        m_quickTimeMetadataItemStringDataBoxWriter = quickTimeMetadataItemStringDataBoxWriter ?? throw new ArgumentNullException(nameof(quickTimeMetadataItemStringDataBoxWriter));
    }

    public void Write(uint key, string value, IStreamWriter streamWriter)
    {
        if(streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));

        var startOfBoxPosition = streamWriter.Position;
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        // The value is not checked here. The data box writer rejects a null or whitespace value
        // before writing anything.
        m_quickTimeMetadataItemStringDataBoxWriter.Write(value, streamWriter);

        // Return to actual size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        // The key stands in for the type field, so the third value is written with type 3.
        m_standardHeaderWriter.Write(key, (uint)(position - startOfBoxPosition), streamWriter);

        // Continue to end...
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
