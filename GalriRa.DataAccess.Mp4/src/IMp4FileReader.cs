/*
 * Parses a file's top-level boxes from a stream, a local path or an HTTP URI. The HTTP variant
 * takes a stream cache size, which defaults to 2048 bytes. Each method accepts a cancellation
 * token.
 */
using System;
using System.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4
{
	public interface IMp4FileReader
	{
		IMp4File Read(
			Stream stream,
			CancellationToken cancellationToken = default);

		IMp4File ReadFromFile(
			string filePath,
			CancellationToken cancellationToken = default);

		IMp4File ReadFromHttpStream(
			Uri fileUri,
			int streamCacheSizeBytes = 2048,
			CancellationToken cancellationToken = default);
	}
}
