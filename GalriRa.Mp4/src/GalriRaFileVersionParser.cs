using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GalriRa.DataAccess.Mp4;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4
{
    /// <summary>
    /// An implementation of <see cref="IGalriRaFileVersionParser"/> to be used in a Autofac container.
    /// </summary>
    public class GalriRaFileVersionParser : IGalriRaFileVersionParser
    {
        private readonly IMp4FileReader m_mp4FileReader;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly IEnumerable<IFileVersionReader> m_fileVersionReaders;

        /// <summary>
        /// Initializes a new instance of <see cref="GalriRaFileVersionParser"/>.
        /// </summary>
        /// <param name="mp4FileReader">The MP4 file reader.</param>
        /// <param name="streamReaderFactory">The stream reader.</param>
        /// <param name="fileVersionReaders">Versioned file readers.</param>
        public GalriRaFileVersionParser([NotNull] IMp4FileReader mp4FileReader,
            [NotNull] StreamReaderFactory streamReaderFactory,
            [NotNull] IEnumerable<IFileVersionReader> fileVersionReaders)
        {
            m_mp4FileReader = mp4FileReader ?? throw new ArgumentNullException(nameof(mp4FileReader));
            m_streamReaderFactory = streamReaderFactory ?? throw new ArgumentNullException(nameof(streamReaderFactory));
            // A null reader set is treated as empty, which makes every parse report no version
            // rather than throwing.
            m_fileVersionReaders = fileVersionReaders ?? Enumerable.Empty<IFileVersionReader>();
        }

        /// <summary>
        /// Try to parse the file with the given path, and extract the file version.
        /// </summary>
        /// <param name="filePath">Path to the GalriRa file.</param>
        /// <param name="cancellationToken">Cancellation token that will propagate an cancellation to the background worker.</param>
        /// <returns>A tuple of where the first item determines whether the file is valid, the second item being the file version,
        /// and the third an instance of <see cref="IMp4File"/> that should be shared instead of being re-read.</returns>
        public (bool Success, Version Version, IMp4File Mp4File) TryParse(
            [NotEmptyOrWhiteSpace] string filePath,
            CancellationToken cancellationToken = default)
        {
            // Rejects null, empty and whitespace paths before any file access is attempted.
            filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));
            
            Version? version = null;
            try
            {
                // The MP4 file is returned to the caller even when no version is found, so the
                // caller owns it and must dispose it.
                var mp4File = m_mp4FileReader.ReadFromFile(filePath, cancellationToken);
                if (mp4File != null)
                {
                    // The stream reader is owned per call and disposed at the end of the block,
                    // but the underlying MP4 file is left open for reuse.
                    using var streamReaderOwner = m_streamReaderFactory(mp4File.FileStream, false);
                    var stream = streamReaderOwner.Value;

                    // Readers are tried in registration order and the first success wins, so order
                    // decides which version is reported when several readers could match.
                    foreach (var fileVersionReader in m_fileVersionReaders)
                    {
                        var (success, result) = fileVersionReader.TryRead(mp4File, stream, cancellationToken);
                        if (success)
                        {
                            version = result;
                            break;
                        }
                    }
                }
                
                // Success is tied to a version being found; a null file from the reader also
                // yields false with a null file.
                return (version != null, version, mp4File);
            }
            catch (Mp4ReadException)
            {
                // Only MP4 read failures are turned into a false result; any other exception
                // propagates to the caller.
                return (false, null, null);
            }
        }
    }
}
