namespace GalriRa.DataAccess.Mp4.Headers;
using System;
using Qualefen.IO;

/// <summary>
/// Writes the extended header of an MP4 file.
/// </summary>
public class ExtendedHeaderWriter : IBoxHeaderWriter
{
    private const uint s_extendedHeaderMarker = 1;

    /// <summary>
    /// Gets the supported box header type.
    /// </summary>
    public BoxHeaderType Supported => BoxHeaderType.Extended;

    /// <summary>
    /// Gets the size of the supported box header.
    /// </summary>
    public long SupportedHeaderSize => 16;

    /// <summary>
    /// Writes the specified box header to the stream.
    /// </summary>
    /// <param name="boxHeader">The box header.</param>
    /// <param name="streamWriter">The stream writer.</param>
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

        // The size slot holds 1, which tells readers that the true 64-bit size follows the FourCC.
        streamWriter.WriteUnsignedInt(s_extendedHeaderMarker);
        streamWriter.WriteUnsignedInt(boxHeader.RawFourCC);
        // The full 64-bit size is written, so boxes larger than 4 GiB can be represented.
        streamWriter.WriteUnsignedLong(boxHeader.BoxSize);
    }
}
