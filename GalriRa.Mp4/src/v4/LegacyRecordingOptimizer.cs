/*
 * Moves a file's moov box to the end of the file in place. The box bytes are appended after the
 * current end, and the old copy becomes a free box by overwriting its four-byte type field, so its
 * unchanged size field makes the free box cover exactly the old bytes. IsOptimizable and the
 * path-based OptimizeAsync both use GetMovieBoxMetadata, so they act only when a moov root box
 * exists and is not already the last root box.
 */
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v4;

/// <inheritdoc />
public class LegacyRecordingOptimizer : ILegacyRecordingOptimizer
{
	private readonly IFiles m_files;

	private readonly StreamWriterFactory m_streamWriterFactory;

	/// <summary>
	/// Numeric form of "free" from the injected interpreter, computed once and later written over
	/// the old box's type field.
	/// </summary>
	private readonly uint m_rawFreeFourCC;

	public LegacyRecordingOptimizer(
		IFiles files, 
		IFourCCInterpreter fourCCInterpreter, 
		StreamWriterFactory streamWriterFactory)
	{
		m_files = files.ThrowIfNull(nameof(files));
		m_streamWriterFactory = streamWriterFactory.ThrowIfNull(nameof(streamWriterFactory));
		m_rawFreeFourCC = fourCCInterpreter
			.ThrowIfNull(nameof(fourCCInterpreter))
			.ConvertToUInt("free");
	}

	/// <inheritdoc />
	public bool IsOptimizable(IMp4File mp4File)
	{
		return GetMovieBoxMetadata(mp4File.ThrowIfNull(nameof(mp4File)).RootBoxes) is not null;
	}

	/// <inheritdoc />
	public async Task<bool> OptimizeAsync(string filePath, IReadOnlyBoxMetadataCollection rootBoxes, CancellationToken cancellationToken = default)
	{
		rootBoxes.ThrowIfNull(nameof(rootBoxes));
		filePath.ThrowIfNull(nameof(filePath));

		var optimized = false;

		// make sure the location of the moov box is at the end of the file
		if (GetMovieBoxMetadata(rootBoxes) is { } movieBoxMetadata)
		{
			// Two handles on one file, both sharing ReadWrite, let the box be read from its old
			// offset while the writer appends, each with its own position.
			using (var writeStream = m_files.Open(filePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
			using (var readStream = m_files.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				writeStream.Seek(0, SeekOrigin.End);
				readStream.Position = (long)movieBoxMetadata.Offset;

				// Copies Size bytes from the box start, header included. Example: a 1,000-byte
				// moov at offset 32 in a 5,000-byte file lands at bytes 5,000 to 5,999.
				await readStream.CopyToAsync(writeStream, (long)movieBoxMetadata.Size, cancellationToken: cancellationToken).ConfigureAwait(false);

				using (var ownedStreamWriter = m_streamWriterFactory(writeStream, false))
				{
					var streamWriter = ownedStreamWriter.Value;
					streamWriter.Position = (long)movieBoxMetadata.Offset + 4; // start at the FourCC value, as specified
					// In the example, bytes 36 to 39 receive the free type, so the old box at
					// bytes 32 to 1,031 is now a free box of the same size.
					streamWriter.WriteUnsignedInt(m_rawFreeFourCC);
					optimized = true;
				}
			}
		}

		return optimized;
	}

	/// <inheritdoc />
	public Task<bool> OptimizeAsync(IMp4File mp4File, CancellationToken cancellationToken = default)
	{
		mp4File.ThrowIfNull(nameof(mp4File));

		// Without a path the file cannot be reopened, so the result is false and nothing is
		// written.
		return mp4File.FilePath is not null
			? OptimizeAsync(mp4File.FilePath, mp4File.RootBoxes, cancellationToken)
			: Task.FromResult(false);
	}

	/// <summary>
	/// Returns null for an empty list, when moov is already the last root box, or when no moov
	/// exists; otherwise it returns the first moov among the root boxes.
	/// </summary>
	private static BoxMetadata? GetMovieBoxMetadata(IReadOnlyBoxMetadataCollection rootBoxes)
	{
		// moov box must be located at the end of the root boxes
		return rootBoxes.Count > 0 && rootBoxes[rootBoxes.Count - 1].FourCC != "moov"
			? rootBoxes.GetFirstOrDefault("moov")
			: null;
	}
}
