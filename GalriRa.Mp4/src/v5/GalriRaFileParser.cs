using System;
using System.Threading;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Readers;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Boxes.Readers;
using GalriRa.Mp4.v5.Readers;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// An implementation of <see cref="IGalriRaFileParser"/> to be used in a Autofac container.
    /// </summary>
    public class GalriRaFileParser : IGalriRaFileParser
    {
        private readonly GalriRaV5FileFactory m_galriRaV5FileFactory;
        private readonly IMp4FileReader m_mp4FileReader;
        private readonly IGalriRaFileValidator m_galriRaFileValidator;
        private readonly IOutingPropertiesBoxReader m_outingPropertiesBoxReader;
        private readonly ITrackReader m_trackReader;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly IDurationCalculator m_durationCalculator;
        private readonly IGalriRaBoxReader m_galriRaBoxReader;

        /// <summary>
        /// Initializes a new instance of <see cref="GalriRaFileParser"/>.
        /// </summary>
        /// <param name="galriRaV5FileFactory">The GalriRa v5 file factory.</param>
        /// <param name="mp4FileReader">The MP4 file reader.</param>
        /// <param name="galriRaFileValidator">The GalriRa file validator.</param>
        /// <param name="outingPropertiesBoxReader">The outing properties box reader.</param>
        /// <param name="trackReader">The track reader.</param>
        /// <param name="streamReaderFactory">Stream reader factory.</param>
        /// <param name="durationCalculator">The duration calculator.</param>
        /// <param name="galriRaBoxReader">Reads GalriRa version specific boxes from the file.</param>
        public GalriRaFileParser(
            [NotNull] GalriRaV5FileFactory galriRaV5FileFactory,
            [NotNull] IMp4FileReader mp4FileReader,
            [NotNull] IGalriRaFileValidator galriRaFileValidator,
            [NotNull] IOutingPropertiesBoxReader outingPropertiesBoxReader,
            [NotNull] ITrackReader trackReader,
            [NotNull] StreamReaderFactory streamReaderFactory,
            [NotNull] IDurationCalculator durationCalculator,
            [NotNull] IGalriRaBoxReader galriRaBoxReader)
        {
            m_galriRaV5FileFactory = galriRaV5FileFactory.ThrowIfNull(nameof(galriRaV5FileFactory));
            m_mp4FileReader = mp4FileReader.ThrowIfNull(nameof(mp4FileReader));
            m_galriRaFileValidator = galriRaFileValidator.ThrowIfNull(nameof(galriRaFileValidator));
            m_outingPropertiesBoxReader = outingPropertiesBoxReader.ThrowIfNull(nameof(outingPropertiesBoxReader));
            m_trackReader = trackReader.ThrowIfNull(nameof(trackReader));
            m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
            m_durationCalculator = durationCalculator.ThrowIfNull(nameof(durationCalculator));
            m_galriRaBoxReader = galriRaBoxReader.ThrowIfNull(nameof(galriRaBoxReader));
        }

        /// <summary>
        /// Extracts the logged outing from an GalriRa MP4 file.
        /// </summary>
        /// <param name="mp4File">MP4 file.</param>
        /// <param name="cancellationToken">Cancellation token that will propagate an cancellation to the background worker.</param>
        /// <returns>The id of the logged outing extracted from the file, or null if not found.</returns>
        public Guid? TryExtractOutingId(
            [Disposable] IMp4File mp4File, 
            CancellationToken cancellationToken = default)
        {
            mp4File.ThrowIfNull(nameof(mp4File));
            
            try
            {
                // Only the outing metadata is needed here; the other validator outputs are
                // discarded.
                if (!m_galriRaFileValidator.Validate(
                    mp4File,
                    out _, 
                    out var outingMetadata, 
                    out _, 
                    out _, 
                    out _, 
                    out _,
                    cancellationToken))
                {
                    // A file lacking any expected box yields no id rather than an error.
                    return null;
                }
                
                // The stream reader is disposed on leaving the block; the MP4 file itself is not
                // disposed by this method.
                using var streamReaderOwner = m_streamReaderFactory(mp4File.FileStream, false);
                var stream = streamReaderOwner.Value;

                cancellationToken.ThrowIfCancellationRequested();
                var outingPropertiesBox = m_outingPropertiesBoxReader.Read(outingMetadata, stream);
                // An absent or empty id comes back as the default Guid, which is mapped to null so
                // callers see a single not-found value.
                var outingId = outingPropertiesBox.ExtractValueOrDefault<Guid>("com.qualefen.outingproperty.outing.id");
                return outingId == default(Guid) ? null : outingId;
            }
            catch (Mp4ReadException)
            {
                return null;
            }
            catch (System.IO.InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a MP4 file residing at a particular path, returning an <see cref="IGalriRaV5File"/>.
        /// </summary>
        /// <param name="filePath">Path to the GalriRa file.</param>
        /// <param name="cancellationToken">Cancellation token that will propagate an cancellation to the background worker.</param>
        /// <returns>The parsed <see cref="IGalriRaV5File"/>.</returns>
        public IGalriRaV5File ParseFilePath(
            [NotEmptyOrWhiteSpace] string filePath, 
            CancellationToken cancellationToken = default)
        {
            filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

            // Ownership of the opened file passes to Parse, which disposes it on failure.
            var mp4File = m_mp4FileReader.ReadFromFile(filePath, cancellationToken);

            return Parse(mp4File, cancellationToken);
        }

        /// <summary>
        /// Parses a GalriRa MP4 file from an HTTP stream, returning an <see cref="IGalriRaV5File"/>.
        /// </summary>
        /// <param name="fileUri">HTTP stream to read the file from.</param>
        /// <param name="streamCacheSizeBytes">A value of greater than zero will allocate an internal buffer of the provided size, with the intention
        /// of improving performance when reading from <paramref name="fileUri" /> frequently. Set to zero to read directly from the supplied stream, which
        /// provides the best with low concurrency and/or large network latency.</param>
        /// <param name="cancellationToken">Cancellation token that will propagate an cancellation to the background worker.</param>
        /// <returns>The parsed <see cref="IGalriRaV5File"/>.</returns>
        public IGalriRaV5File ParseHttpStream(
            Uri fileUri,
            int streamCacheSizeBytes = 2048,
            CancellationToken cancellationToken = default)
        {
            fileUri.ThrowIfNull(nameof(fileUri));
            
            // A positive cache size buffers reads from the HTTP stream; zero reads it directly.
            var mp4File = m_mp4FileReader.ReadFromHttpStream(fileUri, streamCacheSizeBytes, cancellationToken);
            
            return Parse(mp4File, cancellationToken);
        }
        
        /// <summary>
        /// Parses a <see cref="IMp4File"/> and returns an <see cref="IGalriRaV5File"/>.
        /// </summary>
        /// <param name="mp4File">Path to the GalriRa file.</param>
        /// <param name="cancellationToken">Cancellation token that will propagate an cancellation to the background worker.</param>
        /// <returns>The parsed <see cref="IGalriRaV5File"/>.</returns>
        public IGalriRaV5File Parse(
            [Disposable] IMp4File mp4File, 
            CancellationToken cancellationToken = default)
        {
            // The file is disposed on every failure path after this point, so callers must not use
            // it again once Parse throws.
            mp4File.ThrowIfNull(nameof(mp4File));
            
            try
            {
                if (!m_galriRaFileValidator.Validate(
                    mp4File,
                    out var mdatMetadata, 
                    out var outingMetadata, 
                    out var channelRatesMetadata, 
                    out var unitsMetadata, 
                    out var eventGroupsMetadata, 
                    out var channelPropertiesMetadata, 
                    cancellationToken))
                {
                    // The path is used in the message when present, otherwise the URI, so both
                    // local and HTTP files are named.
                    throw new Mp4ReadException($"The file {mp4File.FilePath ?? mp4File.Uri.ToString()} did not contain all expected boxes.");
                }
                
                using var streamReaderOwner = m_streamReaderFactory(mp4File.FileStream, false);
                var stream = streamReaderOwner.Value;

                // Read the GalriRa specific track box
                var (hasTrack, track) = m_trackReader.TryExtract(mp4File, stream, "adrv", cancellationToken);
                if (!hasTrack)
                {
                    throw new Mp4ReadException("Unable to extract the GalriRa track box.");
                }
                
                cancellationToken.ThrowIfCancellationRequested();
                // Duration is computed before the boxes are read; a non-positive result makes the
                // file constructor throw, and the file is then disposed.
                var duration = m_durationCalculator.Calculate(mp4File, stream);

                // Box reading uses the metadata found during validation, so validation must
                // succeed first.
                var galriRaBox = m_galriRaBoxReader.ReadBox(
                    mdatMetadata,
                    outingMetadata, 
                    channelRatesMetadata, 
                    unitsMetadata, 
                    eventGroupsMetadata, 
                    channelPropertiesMetadata,
                    stream);
                
                var galriRaFile = m_galriRaV5FileFactory(duration, mp4File, track, galriRaBox);
                // Clearing the local hands ownership to the returned file, so the finally block
                // skips disposal only on success.
                mp4File = null;

                return galriRaFile;
            }
            finally
            {
                // Runs on every exception, including cancellation, so a failed parse never leaks
                // the open file.
                mp4File?.Dispose();
            }
        }
    }
}
