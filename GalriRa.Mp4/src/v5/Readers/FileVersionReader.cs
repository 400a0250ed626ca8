/*
 * Reads a file's format version. TryRead first has the validator check the file and report where
 * the version information box lies; it keeps only that box's metadata and discards the other out
 * values. On success it seeks the stream to the box content and lets the format version reader
 * parse it. Success is false when validation fails or when the reader returns null, and the
 * stream's position is moved as a side effect.
 */
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Boxes.Readers;
using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.IO;
using System.Threading;

namespace GalriRa.Mp4.v5.Readers
{
    public class FileVersionReader : IFileVersionReader
    {
        private readonly IFormatVersionReader m_formatVersionReader;
        private readonly IGalriRaFileValidator m_galriRaFileValidator;

        public FileVersionReader(
            IFormatVersionReader formatVersionReader,
            IGalriRaFileValidator galriRaFileValidator)
        {
            m_formatVersionReader = formatVersionReader.ThrowIfNull(nameof(formatVersionReader));
            m_galriRaFileValidator = galriRaFileValidator.ThrowIfNull(nameof(galriRaFileValidator));
        }

        public (bool Success, Version? Version) TryRead(
            IMp4File mp4File,
            IStreamReader streamReader,
            CancellationToken cancellationToken = default)
        {
            if (mp4File is null)
            {
                throw new ArgumentNullException(nameof(mp4File));
            }

            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Validation must come first because the version box location is only known from its
            // output. On failure this method never touches the stream.
            if (!m_galriRaFileValidator.Validate(
                mp4File, 
                out var galriRaVersionInfoBoxMetadata,
                out _, 
                out _, 
                out _, 
                out _, 
                out _,
                cancellationToken
                ))
            {
                return (false, null);
            }

            // ContentOffset is used as an absolute position, hence SeekOrigin.Begin, whatever the
            // stream's current position.
            streamReader.Seek(galriRaVersionInfoBoxMetadata.ContentOffset, SeekOrigin.Begin);
            var version = m_formatVersionReader.Read(streamReader);

            // A null version counts as failure, so Version is non-null whenever Success is true.
            return (version is not null, version);
        }
    }
}
