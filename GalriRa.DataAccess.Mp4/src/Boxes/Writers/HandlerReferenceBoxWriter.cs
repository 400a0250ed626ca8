/*
 * Writes an hdlr box for a four-character handler type and an optional name. It skips the header
 * space first and writes the version/flags component. It then writes a zero word, the handler type
 * converted to a 32-bit value, three more zero words, and the name as null-terminated UTF-8. Once
 * the body is written, it seeks back to write the header with the measured size, then seeks to the
 * end of the box. The stream therefore has to support Position and Seek.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class HandlerReferenceBoxWriter 
      : IHandlerReferenceBoxWriter
{
    private readonly IStandardHeaderWriter m_standardHeaderWriter;
    private readonly IFullBoxComponentsWriter m_fullBoxComponentsWriter;
    private readonly IFourCCInterpreter m_fourCCInterpreter;

    public HandlerReferenceBoxWriter(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        IFourCCInterpreter fourCCInterpreter)
    {
        m_standardHeaderWriter = standardHeaderWriter ?? throw new ArgumentNullException(nameof(standardHeaderWriter));
        m_fullBoxComponentsWriter = fullBoxComponentsWriter ?? throw new ArgumentNullException(nameof(fullBoxComponentsWriter));
        m_fourCCInterpreter = fourCCInterpreter ?? throw new ArgumentNullException(nameof(fourCCInterpreter));
    }

    public void Write(string handlerType, IStreamWriter streamWriter, string? name = null)
    {
        if (streamWriter is null) throw new ArgumentNullException(nameof(streamWriter));

        handlerType.ThrowIfNullOrWhiteSpace(nameof(handlerType));
        // The check counts UTF-16 characters, because the FourCC conversion needs exactly four.
        // "mdta" passes, while "abc" or "abcde" throws before anything is written.
        if (handlerType.Length != 4) throw new ArgumentOutOfRangeException(nameof(handlerType), "Parameter did not contain exactly four characters.");

        // A null name becomes empty, so only the terminating byte is written for it.
        name ??= string.Empty;

        var startOfBoxPosition = streamWriter.Position;
        // The header is skipped for now and filled in later, because the box size is only known
        // once the body has been written.
        streamWriter.Seek(m_standardHeaderWriter.SupportedHeaderSize, SeekOrigin.Current);

        m_fullBoxComponentsWriter.Write(streamWriter, 0);

        streamWriter.WriteUnsignedInt(0);

        var handlerTypeUIntValue = m_fourCCInterpreter.ConvertToUInt(handlerType);
        streamWriter.WriteUnsignedInt(handlerTypeUIntValue);

        // Skip the reserved fields
        streamWriter.WriteUnsignedInt(0);
        streamWriter.WriteUnsignedInt(0);
        streamWriter.WriteUnsignedInt(0);

        streamWriter.WriteNullTerminatedUtf8String(name);

        // Return to size
        var position = streamWriter.Position;
        streamWriter.Seek(startOfBoxPosition, SeekOrigin.Begin);
        // The size spans from the box start to the current position, so it includes the header.
        // For example, a start of 100 and an end of 145 give a size of 45.
        m_standardHeaderWriter.Write("hdlr", (uint)(position - startOfBoxPosition), streamWriter);

        // Back to the end of the box
        streamWriter.Seek(position, SeekOrigin.Begin);
    }
}
