/*
 * Parses the top-level boxes of an MP4 source and wraps the stream and the resulting metadata in
 * an IMp4File through an injected factory delegate. A source can be a caller's seekable stream, a
 * local file opened through IFiles, or an HTTP URI read through a SeekableHttpStream with a byte
 * cache of the given size. Parsing runs before the file object exists, so the stream passes to the
 * returned file only when both parsing and the factory succeed.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.SeekableStream;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Threading;
using System;
using System.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4
{
    public class Mp4FileReader : IMp4FileReader
    {
        private readonly IBoxMetadataReader m_boxMetadataReader;
        private readonly Func<IBoxMetadataCollection> m_boxMetadataCollectionFactory;
        /// <summary>
        /// Lazy, so IFiles is created only when a file path is first read.
        /// </summary>
        private readonly Lazy<IFiles> m_files;
        private readonly Mp4FileFactory m_mp4FileFactory;
        private readonly Mp4FileFactoryWithPath m_mp4FileFactoryWithPath;
        private readonly Mp4FileFactoryWithUri m_mp4FileFactoryWithUri;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly SeekableHttpStreamClientFactory m_seekableHttpStreamClientFactory;
        private readonly Func<ISemaphoreSlim> m_semaphoreProvider;

        public Mp4FileReader(IBoxMetadataReader boxMetadataReader, Func<IBoxMetadataCollection> boxMetadataCollectionFactory, Lazy<IFiles> files, Mp4FileFactory mp4FileFactory, Mp4FileFactoryWithPath mp4FileFactoryWithPath, Mp4FileFactoryWithUri mp4FileFactoryWithUri, StreamReaderFactory streamReaderFactory, SeekableHttpStreamClientFactory seekableHttpStreamClientFactory, Func<ISemaphoreSlim> semaphoreProvider)
        {
            m_boxMetadataReader = boxMetadataReader.ThrowIfNull(nameof(boxMetadataReader));
            m_boxMetadataCollectionFactory = boxMetadataCollectionFactory.ThrowIfNull(nameof(boxMetadataCollectionFactory));
            m_files = files.ThrowIfNull(nameof(files));
            m_mp4FileFactory = mp4FileFactory.ThrowIfNull(nameof(mp4FileFactory));
            m_mp4FileFactoryWithUri = mp4FileFactoryWithUri.ThrowIfNull(nameof(mp4FileFactoryWithUri));
            m_mp4FileFactoryWithPath = mp4FileFactoryWithPath.ThrowIfNull(nameof(mp4FileFactoryWithPath));
            m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
            m_seekableHttpStreamClientFactory = seekableHttpStreamClientFactory.ThrowIfNull(nameof(seekableHttpStreamClientFactory));
            m_semaphoreProvider = semaphoreProvider.ThrowIfNull(nameof(semaphoreProvider));
        }

        public IMp4File Read(Stream stream, CancellationToken cancellationToken = default)
        {
            _ = stream.ThrowIfNull(nameof(stream));
            // Non-seekable streams are refused up front; on any failure the caller's stream is
            // left open, since this method never disposes it.
            if (!stream.CanSeek)
            {
                throw new ArgumentException("Must be seekable.", nameof(stream));
            }

            return m_mp4FileFactory.Invoke(stream, GetRootBoxes(stream, cancellationToken));
        }

        public IMp4File ReadFromFile(string filePath, CancellationToken cancellationToken = default)
        {
            filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

            Stream? stream = m_files.Value.OpenRead(filePath);
            try
            {
                var file = m_mp4FileFactoryWithPath.Invoke(filePath, stream, GetRootBoxes(stream, cancellationToken));
                // Clearing the local hands ownership to the returned file; if parsing or the
                // factory throws, the finally block disposes the stream instead.
                stream = null;

                return file;
            }
            finally
            {
                stream?.Dispose();
            }
        }

        public IMp4File ReadFromHttpStream(Uri fileUri, int streamCacheSizeBytes = 2048, CancellationToken cancellationToken = default)
        {
            fileUri.ThrowIfNull(nameof(fileUri));
            // The cache must be at least one byte; the default is 2048.
            if (streamCacheSizeBytes < 1)
            {
                throw new ArgumentException("streamCacheSizeBytes must be positive.", nameof(streamCacheSizeBytes));
            }

            // Each HTTP read gets its own client and semaphore from the factories.
            Stream? stream = new SeekableHttpStream(m_seekableHttpStreamClientFactory.Invoke(streamCacheSizeBytes, fileUri), m_semaphoreProvider());
            try
            {
                var file = m_mp4FileFactoryWithUri.Invoke(fileUri, stream, GetRootBoxes(stream, cancellationToken));
                // Same ownership hand-off as for local files.
                stream = null;

                return file;
            }
            finally
            {
                stream?.Dispose();
            }
        }

        private IBoxMetadataCollection GetRootBoxes(Stream stream, CancellationToken cancellationToken = default)
        {
            _ = stream.ThrowIfNull(nameof(stream));

            // A fresh collection per parse, from the injected factory.
            var mp4Boxes = m_boxMetadataCollectionFactory();

            using (var streamOwner = m_streamReaderFactory(stream, false))
            {
                var streamReader = streamOwner.Value;
                // Reads box after box until the reader's position reaches the stream's length,
                // checking cancellation before each one, so the loop ends only once the Read calls
                // have moved the position to the end. A null result adds nothing, and a
                // cancellation exception discards the partial collection.
                while (streamReader.Position < streamReader.Length)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var metadata = m_boxMetadataReader.Read(streamReader, cancellationToken);
                    if (metadata is not null)
                    {
                        mp4Boxes.Add(metadata);
                    }
                }
            }

            return mp4Boxes;
        }
    }
}
