using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Qualefen;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Provides the interface for writing files in to a platform-dependent file system.
    /// </summary>
    [DebuggerDisplay("FileWriter (File: {Path} - Pos: {Position}")]
    public class FileWriter : IFileWriter, IPositionProvider
    {
        private readonly FileStream m_fileStream;
        private bool m_isDisposed;

        /// <summary>
        /// Creates a new <see cref="FileWriter"/> instance.
        /// </summary>
        /// <param name="path">The path to the file to write/create.</param>
        /// <param name="noOverwrite">If true, no overwrite of an already existing file will be done.</param>
        public FileWriter(string path, bool noOverwrite = true)
            : this(File.Open(path.ThrowIfNull(nameof(path)),
                noOverwrite ? FileMode.CreateNew : FileMode.Create))
        {
            // Path is set only by this constructor. A derived class that uses the stream
            // constructor gets a null Path.
            Path = path;
        }

        /// <summary>
        /// Creates a new <see cref="FileWriter"/> instance.
        /// </summary>
        /// <param name="fileStream">The file stream.</param>
        protected FileWriter(FileStream fileStream)
        {
            m_fileStream = fileStream.ThrowIfNull(nameof(fileStream));
        }

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Disposal is idempotent. Only the first call disposes the stream, and there is no
            // finalizer path because disposing must be true.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                m_fileStream.Dispose();
            }
        }

        #endregion

        #region Implementation of IPositionProvider

        /// <inheritdoc />
        public long Position
        {
            get => m_fileStream.Position;
            set => m_fileStream.Position = value;
        }


        #endregion

        #region Implementation of IFileWriter

        /// <inheritdoc />
        public string Path { get; }

        /// <inheritdoc />
        public void Close()
        {
            // Close disposes the underlying stream, but m_isDisposed is not set, so a later
            // Dispose is still safe.
            m_fileStream.Close();
        }

        /// <inheritdoc />
        public Task FlushAsync(CancellationToken cancellationToken = default)
        {
            return m_fileStream.FlushAsync(cancellationToken);
        }

        /// <inheritdoc />
        public void Flush(bool flushToDisk = false)
        {
            // When flushToDisk is true, the OS buffers are flushed to the device as well as the
            // stream's own buffer.
            m_fileStream.Flush(flushToDisk);
        }

        /// <inheritdoc />
        public void Write(byte[] array, int offset, int count)
        {
            m_fileStream.Write(array, offset, count);
        }

        /// <inheritdoc />
        public void Write(ReadOnlySpan<byte> buffer)
        {
            m_fileStream.Write(buffer);
        }

        /// <inheritdoc />
        public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return m_fileStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <inheritdoc />
        public async Task WriteAsync(Stream stream, CancellationToken cancellationToken = default)
        {
            if (!stream.ThrowIfNull(nameof(stream)).CanRead)
            {
                throw new NotSupportedException("stream does not support reading.");
            }

            // Rewinding makes the whole source be written no matter where its cursor was. A
            // non-seekable stream throws NotSupportedException here.
            stream.Position = 0;
            // Use a buffer size to hand in to the FileStream to get optimal performance for writes.
            // This wont affect the stream buffersize being hand in...
            await stream.CopyToAsync(m_fileStream, 81920, cancellationToken).ConfigureAwait(false);
            // Flushing makes the data reach the file before the caller disposes the writer. The
            // copy itself leaves the data in the FileStream buffer.
            await m_fileStream.FlushAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            return m_fileStream.WriteAsync(buffer, cancellationToken);
        }

        #endregion
    }
}
