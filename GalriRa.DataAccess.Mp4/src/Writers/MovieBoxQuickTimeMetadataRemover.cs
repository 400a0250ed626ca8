/*
 * Removes a meta box from a movie box in place. When the meta box is the movie box's last child,
 * the file is cut short and the movie box size is reduced. Otherwise the meta box is relabelled as
 * free space, so no bytes move. Cutting the file removes the meta box only when the movie box ends
 * the file.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers;

public class MovieBoxQuickTimeMetadataRemover : IMovieBoxQuickTimeMetadataRemover
{
    /// <summary>
    /// Raw 32-bit form of the "free" type code, computed once in the constructor.
    /// </summary>
    private readonly uint m_freeFourCCRaw;

    public MovieBoxQuickTimeMetadataRemover(IFourCCInterpreter fourCCInterpreter)
    {
        if (fourCCInterpreter == null)
        {
            throw new ArgumentNullException(nameof(fourCCInterpreter));
        }

        m_freeFourCCRaw = fourCCInterpreter.ConvertToUInt("free");
    }

    public void Remove(BoxMetadata movieBoxMetadata, BoxMetadata metadataBoxMetadata, Stream stream, IStreamWriter streamWriter)
    {
        if (movieBoxMetadata == null)
        {
            throw new ArgumentNullException(nameof(movieBoxMetadata));
        }

        if (metadataBoxMetadata == null)
        {
            throw new ArgumentNullException(nameof(metadataBoxMetadata));
        }

        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        if (streamWriter == null)
        {
            throw new ArgumentNullException(nameof(streamWriter));
        }

        // The length is read before anything changes, so the truncation subtracts from the
        // original size.
        long fileLength = streamWriter.Length;

        if (movieBoxMetadata.Children == null || movieBoxMetadata.Children.Count < 1)
        {
            throw new Mp4ReadException("Movie box did not contain any children.");
        }

        if (movieBoxMetadata.Children[^1].FourCC != "meta")
        {
            // Skips the 4-byte size field to reach the type field, so the box keeps its size but
            // is marked free.
            streamWriter.Seek(metadataBoxMetadata.Offset, SeekOrigin.Begin);
            streamWriter.Seek(4, SeekOrigin.Current);
            streamWriter.WriteUnsignedInt(m_freeFourCCRaw);
        }
        else
        {
            // Example: a 5000-byte movie box whose last child is an 800-byte meta box at the end
            // of the file becomes 4200 bytes, and the file loses its last 800 bytes.
            streamWriter.SetLength(fileLength - (long)metadataBoxMetadata.Size);
            // Only a standard header holds the size in its 32-bit field; an extended header keeps
            // 1 there, and the caller writes its 64-bit size.
            if (movieBoxMetadata.Header.BoxHeaderType == Headers.BoxHeaderType.Standard)
            {
                streamWriter.Seek((long)movieBoxMetadata.Offset, SeekOrigin.Begin);
                streamWriter.WriteUnsignedInt((uint)(movieBoxMetadata.Size - metadataBoxMetadata.Size));
            }
        }
    }
}
