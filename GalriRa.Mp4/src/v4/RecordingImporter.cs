/*
 * Imports a parsed v4 recording into the local outing store. ImportAsync converts the file into an
 * outing and a channel map. TryImportAsync then streams the track's sample chunks through channel
 * readers into per-channel writers, may shift the outing's created time by a GPS leap-second
 * offset, completes the writers and attaches what they return, and finally updates, names and
 * inserts the outing. The reader runs over the file's own stream and restores its position
 * afterwards.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;
using GalriRa.DataAccess.Services;
using GalriRa.Mp4.Outings;
using GalriRa.Mp4.v4.Channels;
using GalriRa.Mp4.v4.Channels.GpsAnomaly;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v4;

/// <inheritdoc />
public class RecordingImporter : IRecordingImporter
{
	/// <summary>
	/// Buffer Size: 4K / 4096 bytes
	/// </summary>
	private readonly uint m_bufferSize;

	private readonly IRecordingFileConverter m_fileConverter;

	private readonly ChannelWriterRepositoryFactory m_channelWriterRepositoryFactory;

	private readonly IChannelReadingsReaderFactory m_channelReadingsReaderFactory;

	private readonly IGpsAnomalyInfoFactory m_gpsAnomalyInfoFactory;

	private readonly ILocalRepository<IOuting, Outing> m_outingRepository;

	private readonly StreamReaderFactory m_streamReaderFactory;

	private readonly IOutingUpdater m_outingUpdater;

	private readonly IOutingDefaultNameService m_outingNameService;

	private readonly Func<IOutingUpdaterCache> m_outingUpdaterCacheFactory;

	private readonly Lazy<ILogger> m_logger;

	private readonly IFiles m_files;

	/// <summary>
	/// Constructor.
	/// </summary>
	public RecordingImporter(
		IRecordingFileConverter fileConverter,
		ChannelWriterRepositoryFactory channelWriterRepositoryFactory,
		IChannelReadingsReaderFactory channelReadingsReaderFactory,
		IGpsAnomalyInfoFactory gpsAnomalyInfoFactory,
		ILocalRepository<IOuting, Outing> outingRepository,
		StreamReaderFactory streamReaderFactory,
		IOutingUpdater outingUpdater,
		IOutingDefaultNameService outingDefaultNameService,
		Func<IOutingUpdaterCache> outingUpdaterCacheFactory,
		Lazy<ILogger> logger,
		IFiles files,
		uint bufferSize = 4096)
	{
		// bufferSize is unsigned, so this check rejects only zero.
		if (bufferSize <= 0)
		{
			throw new ArgumentOutOfRangeException(nameof(bufferSize), "Must be greater than zero.");
		}

		m_fileConverter = fileConverter.ThrowIfNull(nameof(fileConverter));
		m_channelWriterRepositoryFactory = channelWriterRepositoryFactory.ThrowIfNull(nameof(channelWriterRepositoryFactory));
		m_channelReadingsReaderFactory = channelReadingsReaderFactory.ThrowIfNull(nameof(channelReadingsReaderFactory));
		m_gpsAnomalyInfoFactory = gpsAnomalyInfoFactory.ThrowIfNull(nameof(gpsAnomalyInfoFactory));
		m_outingRepository = outingRepository.ThrowIfNull(nameof(outingRepository));
		m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
		m_outingUpdater = outingUpdater.ThrowIfNull(nameof(outingUpdater));
		m_outingNameService = outingDefaultNameService.ThrowIfNull(nameof(outingDefaultNameService));
		m_outingUpdaterCacheFactory = outingUpdaterCacheFactory.ThrowIfNull(nameof(outingUpdaterCacheFactory));
		m_logger = logger.ThrowIfNull(nameof(logger));
		m_files = files.ThrowIfNull(nameof(files));
		m_bufferSize = bufferSize;
	}

	/// <inheritdoc />
	public async Task<IOuting?> ImportAsync(
        IGalriRaV4File file,
        IProgress<(long Position, long Length)>? progress = null,
        CancellationToken cancellationToken = default)
    {
        file.ThrowIfNull(nameof(file));

        var outing = m_fileConverter.Convert(file, out var channelTagsToIdentifierMap, cancellationToken);
        // A failed import turns a converted outing into null, so callers receive an outing only
        // when it was also inserted.
        if (outing is not null &&
            !await TryImportAsync(file, outing, channelTagsToIdentifierMap, progress, cancellationToken).ConfigureAwait(false))
        {
	        outing = null;
        }

        return outing;
    }

	/// <inheritdoc />
    public async Task<bool> TryImportAsync(
	    IGalriRaV4File file, 
	    IOuting outing, 
	    IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap, 
	    IProgress<(long Position, long Length)>? progress = null, 
	    CancellationToken cancellationToken = default)
    {
	    file.ThrowIfNull(nameof(file));
	    outing.ThrowIfNull(nameof(outing));
	    channelTagsToIdentifierMap.ThrowIfNull(nameof(channelTagsToIdentifierMap));

	    var success = false;

        // Without track chunks or channel properties, nothing is written or inserted and the
        // result is false. Past this check GalriRaBox is non-null, which ShouldHandleGpsAnomalies
        // relies on.
        if (file.GalriRaTrack?.Chunks is { } dataChunks &&
            file.GalriRaBox?.DictionaryBox?.ChannelProperties is { } channelProperties)
        {
	        var channelWriterRepository = m_channelWriterRepositoryFactory(m_bufferSize);

	        // Writers are created for the outing's channels, matched through the tag-to-identifier
	        // map produced by conversion.
	        channelWriterRepository.PopulateWriters(outing, channelTagsToIdentifierMap, channelProperties, cancellationToken);

	        var outingUpdaterCache = m_outingUpdaterCacheFactory();

	        using (var ownedStreamReader = m_streamReaderFactory(file.Mp4File.FileStream, false))
	        {
		        var streamReader = ownedStreamReader.Value;

		        cancellationToken.ThrowIfCancellationRequested();

		        var previousPosition = streamReader.Position;

		        IGpsAnomalyInfo? gpsAnomalyInfo = null;

		        var shouldHandleGpsAnomalies = ShouldHandleGpsAnomalies(file);

		        if (shouldHandleGpsAnomalies)
		        {
			        // Stays null for files at version 3.3 or later and for files without a
			        // version.
			        gpsAnomalyInfo = m_gpsAnomalyInfoFactory.Create(outing);
		        }

		        await m_channelReadingsReaderFactory
			        .Create(channelWriterRepository.Writers, outingUpdaterCache, gpsAnomalyInfo)
			        .ReadAsync(streamReader, dataChunks, progress, cancellationToken)
			        .ConfigureAwait(false);

		        // gpsAnomalyInfo is non-null here because the first operand guarantees that Create
		        // ran. A zero or negative offset leaves the created time untouched.
		        if (shouldHandleGpsAnomalies && !gpsAnomalyInfo.Detected && gpsAnomalyInfo.Offset > TimeSpan.Zero)
		        {
			        m_logger.Value.Log(LogSeverity.Warning,
				        $"Applying missing GPS leap second(s) offset '{gpsAnomalyInfo.Offset}' to outing '{outing.Id}'.");

			        outing.OffsetCreatedTime(gpsAnomalyInfo.Offset);
		        }

		        // Restores the saved position, because the file's stream belongs to the open file
		        // and reading moved it through the chunks.
		        streamReader.Seek(previousPosition, SeekOrigin.Begin);
	        }

	        // Writers are stopped only after every chunk has been read. Each string they return is
	        // offered as an attachment, and a failed TryAdd is ignored.
	        foreach (var attachment in await CompleteChannelWriters(channelWriterRepository, cancellationToken).ConfigureAwait(false))
	        {
		        cancellationToken.ThrowIfCancellationRequested();

		        outing.Attachments.TryAdd(attachment);
	        }

	        // The updater runs after the GPS shift and the attachments, using the major version
	        // and the cache filled during reading.
	        m_outingUpdater.Update(outing, file.Version.Major, outingUpdaterCache);

            // The name is generated after the possible time shift, so it uses the corrected local
            // created time.
            var defaultName = m_outingNameService.Generate(outing.LocalCreatedTime);

            outing.Name.Value = defaultName;

            // Insert is the last step, so an exception in any earlier step keeps this outing out
            // of the repository.
            m_outingRepository.Insert(outing);

            success = true;
        }

        return success;
    }

	/// <summary>
	/// Finalizes all of the channel writers.
	/// </summary>
	protected virtual Task<IEnumerable<string>> CompleteChannelWriters(IChannelWriterRepository channelWriterRepository, CancellationToken cancellationToken)
	{
		// Virtual so a subclass can change how writers are finished; an override must still return
		// the attachment strings.
		return channelWriterRepository.ThrowIfNull(nameof(channelWriterRepository)).StopWritersAsync(cancellationToken);
	}

	/// <summary>
	/// GPS leap second anomalies only need to be handled for file format versions before 3.3.
	/// </summary>
	private static bool ShouldHandleGpsAnomalies(IGalriRaV4File file)
	{
		// GalriRaBox is not null-checked here; TryImportAsync calls this only after confirming
		// that GalriRaBox has a dictionary box.
		var headerBox = file.GalriRaBox.HeaderBox;

		// Uses System.Version ordering. For example, 3.2.7 is below 3.3 and returns true, while
		// 3.3.0 ranks above 3.3 because a set build beats an unset one, so it returns false. A
		// missing version also returns false.
		return
			headerBox?.Version is not null &&
			headerBox.Version < s_gpsAnomaliesFixedVersion;
	}

	/// <summary>
	/// Declared with two parts, so its build and revision are unset when compared.
	/// </summary>
	private static readonly Version s_gpsAnomaliesFixedVersion = new(3, 3);
}
