/*
 * Opens a recording file as MP4 and builds an IGalriRaV4File from it. If the optimizer reports
 * that the moov box is not last, the file is released, rewritten in place and read again, so every
 * box offset reflects the new layout. The validator then locates the sample container box, the
 * track named ctbx is extracted, and the duration and the sample container box are read through
 * one stream reader over the file's stream. On success the MP4 file stays open inside the result;
 * on any other outcome it is disposed here.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Readers;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v4;

/// <inheritdoc />
public class RecordingFileParser : IRecordingFileParser
{
	private readonly GalriRaV4FileFactory m_galriRaFileFactory;

	private readonly IMp4FileReader m_mp4FileReader;

	private readonly ILegacyRecordingOptimizer m_legacyRecordingOptimizer;

	private readonly IDurationCalculator m_durationCalculator;

	private readonly ITrackReader m_trackReader;

	private readonly IRecordingFileValidator m_recordingFileValidator;

	private readonly StreamReaderFactory m_streamReaderFactory;

	private readonly Boxes.Readers.ISampleContainerBoxReader m_sampleContainerBoxReader;

	/// <summary>
	/// Constructor.
	/// </summary>
	public RecordingFileParser(
		GalriRaV4FileFactory recordingFileFactory, 
		IMp4FileReader mp4FileReader, 
		ILegacyRecordingOptimizer legacyRecordingOptimizer,
		IDurationCalculator durationCalculator, 
		ITrackReader trackReader, 
		IRecordingFileValidator recordingFileValidator, 
		StreamReaderFactory streamReaderFactory, 
		Boxes.Readers.ISampleContainerBoxReader sampleContainerBoxReader)
	{
		m_galriRaFileFactory = recordingFileFactory.ThrowIfNull(nameof(recordingFileFactory));
		m_mp4FileReader = mp4FileReader.ThrowIfNull(nameof(mp4FileReader));
		m_legacyRecordingOptimizer = legacyRecordingOptimizer.ThrowIfNull(nameof(legacyRecordingOptimizer));
		m_durationCalculator = durationCalculator.ThrowIfNull(nameof(durationCalculator));
		m_trackReader = trackReader.ThrowIfNull(nameof(trackReader));
		m_recordingFileValidator = recordingFileValidator.ThrowIfNull(nameof(recordingFileValidator));
		m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
		m_sampleContainerBoxReader = sampleContainerBoxReader.ThrowIfNull(nameof(sampleContainerBoxReader));
	}

	/// <inheritdoc />
	public async Task<(bool Success, IGalriRaV4File? File)> TryParseAsync(string filePath, CancellationToken cancellationToken = default)
	{
		filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

		IGalriRaV4File? recordingFile = null;

		var mp4File = m_mp4FileReader.ReadFromFile(filePath, cancellationToken);

		if (mp4File is null)
		{
			return (false, null);
		}

		if (m_legacyRecordingOptimizer.IsOptimizable(mp4File))
		{
			// The root box metadata is kept before disposal because the optimizer needs the moov
			// offset and size after this file's stream is closed.
			var rootBoxes = mp4File.RootBoxes;

			// Closes this reader's stream before the optimizer opens the same path for writing.
			mp4File.Dispose();

			await m_legacyRecordingOptimizer.OptimizeAsync(filePath, rootBoxes, cancellationToken).ConfigureAwait(false);

			// The file is read again even if the optimizer returned false; after a move, the old
			// offsets would describe the relabelled free box.
			mp4File = m_mp4FileReader.ReadFromFile(filePath, cancellationToken);
		}

		try
		{
			if (m_recordingFileValidator.Validate(mp4File, out _, out var sampleContainerBoxMetadata, out _, out _, out _, cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();

				// One reader serves track extraction, duration and box reading, which run in this
				// order on the same stream.
				using (var ownedReader = m_streamReaderFactory(mp4File.FileStream, false))
				{
					var reader = ownedReader.Value;

					if (m_trackReader.TryExtract(mp4File, reader, "ctbx", cancellationToken) is (true, var track))
					{
						cancellationToken.ThrowIfCancellationRequested();

						var duration = m_durationCalculator.Calculate(mp4File, reader);

						var sampleContainerBox = m_sampleContainerBoxReader.Read(sampleContainerBoxMetadata, reader);

						if (sampleContainerBox is not null)
						{
							// From here mp4File is left open and referenced by the result.
							recordingFile = m_galriRaFileFactory(duration, mp4File, track, sampleContainerBox);
						}
					}
				}
			}
		}
		catch
		{
			// mp4File may be null here when the re-read after optimizing returned nothing.
			mp4File?.Dispose();
			throw;
		}

		// Every failure of validation, track extraction or box reading that does not throw ends
		// here and releases the file; a thrown one releases it above.
		if (recordingFile is null)
		{
			mp4File.Dispose();
		}

		return (recordingFile is not null, recordingFile);
	}
}
