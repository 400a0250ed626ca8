/*
 * Reads the format version of a recording: the validator locates the header box inside the data
 * track, and that box is then read through the given stream reader. A failed validation, a header
 * box that cannot be read, or a header box without a version all yield (false, null).
 */
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v4.Boxes.Readers;
using Qualefen.IO;
using System;
using System.Threading;

namespace GalriRa.Mp4.v4.Readers;

/// <inheritdoc cref="IFileVersionReader" />
public class FileVersionReader : IFileVersionReader
{
	private readonly IHeaderBoxReader m_headerBoxReader;

	private readonly IRecordingFileValidator m_recordingFileValidator;

	/// <summary>
	/// Constructor.
	/// </summary>
	public FileVersionReader(IHeaderBoxReader headerBoxReader, IRecordingFileValidator recordingFileValidator)
	{
		m_headerBoxReader = headerBoxReader ?? throw new ArgumentNullException(nameof(headerBoxReader));
		m_recordingFileValidator = recordingFileValidator ?? throw new ArgumentNullException(nameof(recordingFileValidator));
	}

	/// <inheritdoc />
	public (bool Success, Version? Version) TryRead(IMp4File mp4File, IStreamReader streamReader, CancellationToken cancellationToken = default)
	{
		if (mp4File is null)
		{
			throw new ArgumentNullException(nameof(mp4File));
		}

		if (streamReader is null)
		{
			throw new ArgumentNullException(nameof(streamReader));
		}

		// Only the header box location is used; RecordingFileValidator returns true only when that
		// location is set.
		if (!m_recordingFileValidator.Validate(mp4File, out _, out _, out var headerBoxMetadata, out _, out _, cancellationToken))
		{
			return (false, null);
		}

		var headerBox = m_headerBoxReader.Read(headerBoxMetadata, streamReader);

		return (headerBox?.Version is not null, headerBox?.Version);
	}
}
