/*
 * Parses a handler reference box by seeking to its content and reading a fixed layout: version and
 * flags, four skipped bytes, the handler type as a FourCC string, twelve reserved bytes, then a
 * null-terminated UTF-8 name. Relative to the content offset, the type sits at byte 8 and the name
 * starts at byte 24.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class HandlerReferenceReader : IHandlerReferenceReader
{
    public HandlerReferenceReader(IFourCCInterpreter fourCCInterpreter, IFullBoxComponentsReader fullBoxComponentsReader)
    {
        m_fourCCInterpreter = fourCCInterpreter ?? throw new ArgumentNullException(nameof(fourCCInterpreter));
        m_fullBoxComponentsReader = fullBoxComponentsReader ?? throw new ArgumentNullException(nameof(fullBoxComponentsReader));
    }

    /// <summary>
    /// Repositions the stream itself, so the caller's current position does not matter.
    /// </summary>
    public HandlerReferenceBox Read(BoxMetadata handlerReferenceBoxMetadata, IStreamReader streamReader)
    {
        if (handlerReferenceBoxMetadata == null)
        {
            throw new ArgumentNullException(nameof(handlerReferenceBoxMetadata));
        }

        if (streamReader == null)
        {
            throw new ArgumentNullException(nameof(streamReader));
        }

        streamReader.Seek(handlerReferenceBoxMetadata.ContentOffset, SeekOrigin.Begin);

        var (version, flags) = m_fullBoxComponentsReader.Read(streamReader);

        streamReader.Seek(4, SeekOrigin.Current); // pre_defined = 0

        //              Right now we are only interested in video tracks
        //              Therefore, we only try to read the track type
        var rawTrackType = streamReader.ReadUnsignedInt();
        // The four bytes read as one unsigned int are turned back into FourCC text by the injected
        // interpreter.
        var trackType = m_fourCCInterpreter.ConvertToString(rawTrackType);

        // ignoring `reserved`
        streamReader.Seek(12, SeekOrigin.Current);

        var trackName = streamReader.ReadNullTerminatedUtf8String();

        return new HandlerReferenceBox(flags, version, trackType, trackName);
    }

    private readonly IFourCCInterpreter m_fourCCInterpreter;

    private readonly IFullBoxComponentsReader m_fullBoxComponentsReader;
}
