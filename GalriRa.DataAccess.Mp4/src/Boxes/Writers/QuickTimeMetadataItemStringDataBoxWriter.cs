/*
 * Writes a data box for one string value. It skips the header space, writes a 32-bit type code of
 * 1, a 32-bit locale value of 0 and then the value as UTF-8. It then seeks back to write the
 * header with the measured size.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class QuickTimeMetadataItemStringDataBoxWriter
    : IQuickTimeMetadataItemStringDataBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;

    /// <summary>
    /// The same locale value, 0, is written for every string.
    /// </summary>
    private const uint s_localeIndicator = 0;
    /// <summary>
    /// This code is written before the locale to tag the payload as UTF-8 text.
    /// </summary>
    private const uint s_utf8WellKnownTypeCode = 1;
 
    public QuickTimeMetadataItemStringDataBoxWriter(IStandardHeaderWriter standardHeaderWriter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
    }

    public void Write(string value, IStreamWriter streamWriter)
    {
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));
        // Null, empty or whitespace-only values throw before the stream is touched.
        value.ThrowIfNullOrWhiteSpace(nameof(value));

        var startOfBoxPosition = streamWriter.Position;
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        streamWriter.WriteUnsignedInt(s_utf8WellKnownTypeCode);
        streamWriter.WriteUnsignedInt(s_localeIndicator);
        // No length field is written. The string's extent follows from the box size computed
        // below.
        streamWriter.WriteUtf8String(value);

        // Return to actual size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        m_standardHeaderWriter.Write("data", (uint)(position - startOfBoxPosition), streamWriter);

        // Continue to end...
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
