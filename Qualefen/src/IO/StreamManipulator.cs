using System;
using System.IO;
using System.Text;

namespace Qualefen.IO
{
    /// <summary>
    /// The base of <see cref="StreamReader"/> and <see cref="StreamWriter"/>: holds the stream and moves within it.
    /// The stream belongs to the caller and stays open when this is disposed.
    /// </summary>
    public abstract class StreamManipulator : IDisposable
    {
        /// <summary>
        /// UTF-8 without a byte order mark.
        /// </summary>
        protected static readonly Encoding Utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Date-times are stored as whole seconds since this moment.
        /// </summary>
        protected static readonly DateTime UnixTimeBeginning = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        protected StreamManipulator(Stream stream)
        {
            Stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        protected Stream Stream { get; }

        public long Position
        {
            get => Stream.Position;
            set => Stream.Position = value;
        }

        public long Length => Stream.Length;

        public long Seek(long offset, SeekOrigin origin) => Stream.Seek(offset, origin);

        public void SetLength(long length) => Stream.SetLength(length);

        /// <summary>
        /// Nothing is buffered here and the stream belongs to the caller, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
