namespace GalriRa.DataAccess.Mp4.Headers;
using System;
using Qualefen.IO;

/// <summary>
/// Writes the final header of an MP4 file.
/// </summary>
public class FinalHeaderWriter : IBoxHeaderWriter
{
    private const uint s_finalHeaderMarker = 0;

    /// <summary>
    /// Gets the supported box header type.
    /// </summary>
    public BoxHeaderType Supported => BoxHeaderType.Final;

    /// <summary>
    /// Gets the size of the supported box header.
    /// </summary>
    public long SupportedHeaderSize => 8;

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

        // The size slot holds 0, which tells readers that the box runs to the end of the stream.
        streamWriter.WriteUnsignedInt(s_finalHeaderMarker);
        streamWriter.WriteUnsignedInt(boxHeader.RawFourCC);
    }
}
