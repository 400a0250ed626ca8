/*
 * Fetches byte ranges of a remote file by offset and length, each with a success flag, and reports
 * the file's total length. A factory delegate creates a client from a cache size and a URI.
 */
using System.IO;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Mp4.SeekableStream
{
	public delegate ISeekableHttpStreamClient SeekableHttpStreamClientFactory(
		int cacheSizeBytes,
		System.Uri fileUri);

	public interface ISeekableHttpStreamClient
	{
		Task<(bool Success, Stream Stream)> TryGetChunkAsync(
			long offset,
			long length);

		Task<long> GetFileLengthAsync();
	}
}
