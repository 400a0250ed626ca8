/*
 * Holds an opened MP4 stream together with its parsed root box metadata and, depending on the
 * constructor, the file path or the URI it came from; the other source property stays null. It
 * owns the stream: Dispose closes it once, and later calls do nothing.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Extensions;
using System;
using System.IO;

namespace GalriRa.DataAccess.Mp4
{
    public class Mp4File : IMp4File
    {
        private bool m_isDisposed;

        public Mp4File(Stream mp4Stream, IReadOnlyBoxMetadataCollection rootBoxes)
        {
            FilePath = null;
            Uri = null;

            FileStream = mp4Stream.ThrowIfNull(nameof(mp4Stream));
            RootBoxes = rootBoxes.ThrowIfNull(nameof(rootBoxes));
        }

        /// <summary>
        /// Chains to the stream constructor first, so a null stream or box collection is reported
        /// before an invalid path.
        /// </summary>
        public Mp4File(string filePath, Stream mp4Stream, IReadOnlyBoxMetadataCollection rootBoxes) : this(mp4Stream, rootBoxes)
        {
            FilePath = filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));
        }

        public Mp4File(Uri uri, Stream mp4Stream, IReadOnlyBoxMetadataCollection rootBoxes) : this(mp4Stream, rootBoxes)
        {
            Uri = uri.ThrowIfNull(nameof(uri));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                FileStream.Dispose();
            }
        }

        public string FilePath { get; }

        public Uri Uri { get; }

        public Stream FileStream { get; }

        public IReadOnlyBoxMetadataCollection RootBoxes { get; }
    }
}
