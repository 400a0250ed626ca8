/*
 * Replaces the QuickTime metadata of a file whose last top-level box is the movie box. It removes
 * any existing meta child through the remover, appends the new metadata at the end of the file
 * through the box writer, and then rewrites the movie box size so that it covers the appended
 * bytes. One file stream is opened and shared by the remover and the stream writer. The order
 * remove, append, resize matters because each step works on the file length the step before left.
 */
using System.Collections.Generic;
using System.IO;
using Autofac.Features.OwnedInstances;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public class QuickTimeMetadataWriter : IQuickTimeMetadataWriter
    {
        private readonly IFiles m_files;
        private readonly IMovieBoxQuickTimeMetadataRemover m_movieBoxQuickTimeMetadataRemover;
        private readonly IQuickTimeMetadataBoxWriter m_quickTimeMetadataBoxWriter;
        private readonly StreamWriterFactory m_streamWriterFactory;

        public QuickTimeMetadataWriter(IFiles files, StreamWriterFactory streamWriterFactory, IMovieBoxQuickTimeMetadataRemover movieBoxQuickTimeMetadataRemover, IQuickTimeMetadataBoxWriter quickTimeMetadataBoxWriter)
        {
            m_files = files.ThrowIfNull(nameof(files));
            m_streamWriterFactory = streamWriterFactory.ThrowIfNull(nameof(streamWriterFactory));
            m_movieBoxQuickTimeMetadataRemover = movieBoxQuickTimeMetadataRemover.ThrowIfNull(nameof(movieBoxQuickTimeMetadataRemover));
            m_quickTimeMetadataBoxWriter = quickTimeMetadataBoxWriter.ThrowIfNull(nameof(quickTimeMetadataBoxWriter));
        }

        /// <summary>
        /// Throws Mp4ReadException when there are no root boxes or the last one is not the movie
        /// box, because appending at the end of the file grows the movie box only when it is last.
        /// </summary>
        public void WriteMetadata(IReadOnlyDictionary<string, string> metadata, string filePath, IReadOnlyBoxMetadataCollection rootBoxes)
        {
            metadata.ThrowIfNull(nameof(metadata));
            filePath.ThrowIfNull(nameof(filePath));
            rootBoxes.ThrowIfNull(nameof(rootBoxes));

            var boxMetadata = rootBoxes.Count == 0 ? null : rootBoxes[^1];

            if (boxMetadata?.FourCC != "moov")
            {
                throw new Mp4ReadException($"The last box in a PDR recording must be the movie box.");
            }

            using (Stream fileStream = m_files.Open(filePath, FileMode.Open))
            {
                using Owned<IStreamWriter> streamWriterHandle = m_streamWriterFactory(fileStream, false);

                var streamWriter = streamWriterHandle.Value;

                var children = boxMetadata.Children;

                if (children != null)
                {
                    // Only the first meta child is removed; a movie box with no children skips
                    // removal.
                    var metadataBoxMetadata = children.GetFirstOrDefault("meta");

                    if (metadataBoxMetadata != null)
                    {
                        m_movieBoxQuickTimeMetadataRemover.Remove(boxMetadata, metadataBoxMetadata, fileStream, streamWriter);
                    }
                }

                // Appending starts at the current end of the file, which after a truncation is the
                // end of the shortened movie box.
                streamWriter.Seek(0, SeekOrigin.End);

                m_quickTimeMetadataBoxWriter.Write(metadata, streamWriter);

                // Holds the size of the whole movie box. For example, a movie box at offset 1000
                // and an end position of 6200 give 5200.
                long metadataBoxLength = streamWriter.Position - (long)boxMetadata.Offset;

                streamWriter.Seek((long)boxMetadata.Offset, SeekOrigin.Begin);

                var header = boxMetadata.Header;

                // With no header, the size field is left as it is.
                if (header != null)
                {
                    switch (header.BoxHeaderType)
                    {
                        case Headers.BoxHeaderType.Standard:
                            streamWriter.WriteUnsignedInt((uint)metadataBoxLength);
                            break;

                        // Skips the 32-bit size field and the type field to reach the 64-bit size.
                        case Headers.BoxHeaderType.Extended:
                            streamWriter.Seek(8, SeekOrigin.Current);
                            streamWriter.WriteUnsignedLong((ulong)metadataBoxLength);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the file has no path.
        /// </summary>
        public void WriteMetadata(IReadOnlyDictionary<string, string> metadata, IMp4File mp4File)
        {
            string? path = mp4File.ThrowIfNull(nameof(mp4File)).FilePath;

            if (path != null)
            {
                WriteMetadata(metadata, path, mp4File.RootBoxes);
            }
        }
    }
}
