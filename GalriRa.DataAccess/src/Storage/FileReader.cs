/*
 * Wraps one FileStream opened read-only on an existing file, exposing its position, asynchronous
 * reads and copying to another stream. The stream is opened in the constructor, so a missing file
 * throws there, and it stays open until Dispose.
 */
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
    /// Reads a file through a read-only <see cref="FileStream"/>; the counterpart of
    /// <see cref="FileWriter"/>.
    /// </summary>
    [DebuggerDisplay("FileReader (File: {m_path} - Pos: {Position}")]
    public class FileReader : IFileReader, IPositionProvider
    {
        private readonly FileStream m_fileStream;
        private readonly string m_path;
        private bool m_isDisposed;

        public FileReader(string path)
        {
            m_path = path.ThrowIfNull(nameof(path));
            // Shared for writing, so a channel file can be read while its writer still holds it.
            m_fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public long Position
        {
            get => m_fileStream.Position;
            // Setting the position seeks, so the next read starts at that byte offset.
            set => m_fileStream.Position = value;
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // Returns the number of bytes read, which may be fewer than count and is 0 at end of
            // file.
            return m_fileStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        public Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
        {
            return m_fileStream.CopyToAsync(destination, bufferSize, cancellationToken);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose a no-op; reads after disposal fail in the
            // FileStream.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;
                m_fileStream.Dispose();
            }
        }
    }
}
