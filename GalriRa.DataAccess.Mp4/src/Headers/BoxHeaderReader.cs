namespace GalriRa.DataAccess.Mp4.Headers;
using System;
using Qualefen.Extensions;
using Qualefen.IO;
using DataAccess.Mp4.Boxes;

/// <summary>
/// Reads MP4 box headers.
/// </summary>
public class BoxHeaderReader : IBoxHeaderReader
{
    private readonly IFourCCInterpreter m_fourCCInterpreter;
    private const uint s_finalHeaderSize = 8;
    private const uint s_standardHeaderSize = 8;
    private const uint s_extendedHeaderSize = 16;
    private const long s_finalBoxHeaderMarker = 0;
    private const long s_extendedBoxHeaderMarker = 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="BoxHeaderReader"/> class.
    /// Used to get an instance of the box header reader.
    /// </summary>
    /// <param name="fourCCInterpreter">The four-character code interpreter.</param>
    public BoxHeaderReader(IFourCCInterpreter fourCCInterpreter)
    {
        this.m_fourCCInterpreter = fourCCInterpreter ?? throw new ArgumentNullException(nameof(fourCCInterpreter));
    }

    /// <summary>
    /// Reads a box header from the specified <paramref name="streamReader"/> stream reader.
    /// Move the position of the <see cref="IByteReader.Position"/> reader.
    /// </summary>
    /// <param name="streamReader">The stream reader.</param>
    /// <returns>The header of the box.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="streamReader"/> is <see langword="null"/>.
    /// </exception>
    public BoxHeader Read(IStreamReader streamReader)
    {
        streamReader.ThrowIfNull(nameof(streamReader));

        // read the box header information.
        long boxSize = streamReader.ReadUnsignedInt();
        uint rawFourCCInt = streamReader.ReadUnsignedInt();
        var fourCC = this.m_fourCCInterpreter.ConvertToString(rawFourCCInt);

        // determine the size of the header, the box size, what kind of header this is.
        uint sizeOfHeader;
        BoxHeaderType boxHeaderType;
        // The 32-bit size field has two reserved values: 0 marks a box that runs to the end of the
        // stream, and 1 marks a box whose real size follows as a 64-bit value.
        switch (boxSize)
        {
            case s_finalBoxHeaderMarker:
                // The size is measured from the box start. For example, with Length 1000 and
                // Position 208 after the 8 header bytes, 8 + 1000 - 208 = 800, so the box spans
                // bytes 200 to 999.
                boxSize = s_finalHeaderSize + streamReader.Length - streamReader.Position;
                sizeOfHeader = s_finalHeaderSize;
                boxHeaderType = BoxHeaderType.Final;
                break;
            case s_extendedBoxHeaderMarker:
                // This read advances the stream 8 more bytes, so the header occupies 16 bytes in
                // total.
                boxSize = (long)streamReader.ReadUnsignedLong();
                sizeOfHeader = s_extendedHeaderSize;
                boxHeaderType = BoxHeaderType.Extended;
                break;
            default:
                sizeOfHeader = s_standardHeaderSize;
                boxHeaderType = BoxHeaderType.Standard;
                break;
        }

        return new BoxHeader(fourCC, rawFourCCInt, sizeOfHeader, (ulong)boxSize, boxHeaderType);
    }
}
