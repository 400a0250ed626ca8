namespace GalriRa.DataAccess.Mp4.Headers;
using System;
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;
using Qualefen.IO;

/// <summary>
/// Standard Header Writer.
/// </summary>
public class StandardHeaderWriter : IStandardHeaderWriter
{
    private readonly IFourCCInterpreter m_fourCCInterpreter;

    /// <summary>
    /// Initializes a new instance of the <see cref="StandardHeaderWriter"/> class.
    /// </summary>
    /// <param name="fourCCInterpreter">The four-character code interpreter.</param>
    public StandardHeaderWriter(IFourCCInterpreter fourCCInterpreter)
    {
        this.m_fourCCInterpreter = fourCCInterpreter ?? throw new ArgumentNullException(nameof(fourCCInterpreter));
    }

    /// <summary>
    /// Gets the supported header type.
    /// </summary>
    public BoxHeaderType Supported => BoxHeaderType.Standard;

    /// <summary>
    /// Gets the size of the supported header.
    /// </summary>
    public long SupportedHeaderSize => 8;

    /// <summary>
    /// Writes the header of an MP4 file.
    /// </summary>
    /// <param name="boxHeader">The header to write.</param>
    /// <param name="streamWriter">The stream writer to use.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="boxHeader"/> is <see langword="null"/>.</exception>
    public void Write(BoxHeader boxHeader, IStreamWriter streamWriter)
    {
        if (boxHeader == null)
        {
            throw new ArgumentNullException(nameof(boxHeader));
        }

        if (streamWriter == null)
        {
            throw new ArgumentNullException(nameof(streamWriter));
        }

        if (boxHeader.BoxHeaderType != this.Supported)
        {
            throw new NotSupportedException($"{nameof(boxHeader)} must have a {this.Supported} {nameof(BoxHeaderType)}.");
        }

        // The size is truncated to 32 bits. Sizes of 0 or 1 would be read back as final or
        // extended markers, and sizes above uint.MaxValue wrap around.
        streamWriter.WriteUnsignedInt((uint)boxHeader.BoxSize);
        streamWriter.WriteUnsignedInt(boxHeader.RawFourCC);
    }

    /// <summary>
    /// Writes the standard header.
    /// </summary>
    /// <param name="fourCC">Four C Cs.</param>
    /// <param name="boxSize">Size of the box.</param>
    /// <param name="streamWriter">The stream writer.</param>
    public void Write(string fourCC, uint boxSize, IStreamWriter streamWriter)
    {
        if (streamWriter == null)
        {
            throw new ArgumentNullException(nameof(streamWriter));
        }

        fourCC.ThrowIfNullOrWhiteSpace(nameof(fourCC));
        // The length check prevents a short or long code from being packed into the 4-byte field.
        if (fourCC.Length != 4)
        {
            throw new ArgumentException("Must have a length of 4.", nameof(fourCC));
        }

        uint fourCCAsUInt = this.m_fourCCInterpreter.ConvertToUInt(fourCC);
        this.Write(fourCCAsUInt, boxSize, streamWriter);
    }

    /// <summary>
    /// Write four CC's.
    /// </summary>
    /// <param name="fourCC">Four CC's.</param>
    /// <param name="boxSize">The size of the box.</param>
    /// <param name="streamWriter">The stream writer.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="streamWriter"/> is <see langword="null"/>.</exception>
    public void Write(uint fourCC, uint boxSize, IStreamWriter streamWriter)
    {
        if (streamWriter == null)
        {
            throw new ArgumentNullException(nameof(streamWriter));
        }

        // The size goes first and the FourCC second, the same order BoxHeaderReader reads them in.
        streamWriter.WriteUnsignedInt(boxSize);
        streamWriter.WriteUnsignedInt(fourCC);
    }
}
