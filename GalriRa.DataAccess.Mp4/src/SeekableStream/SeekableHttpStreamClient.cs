using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Mp4.SeekableStream
{
    /// <summary>
    /// Fetches byte ranges of one file over HTTP. Each download takes at least cacheSizeBytes, and
    /// requests that fall inside the last download are served from memory.
    /// </summary>
    public class SeekableHttpStreamClient : ISeekableHttpStreamClient
    {
        private static readonly HttpClient s_httpClient = new HttpClient();

        private readonly int m_cacheSizeBytes;
        private readonly Uri m_fileUri;
        private byte[] m_cache = Array.Empty<byte>();
        private long m_cacheOffset;

        public SeekableHttpStreamClient(int cacheSizeBytes, Uri fileUri)
        {
            if (cacheSizeBytes < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(cacheSizeBytes), "Must be positive.");
            }

            m_cacheSizeBytes = cacheSizeBytes;
            m_fileUri = fileUri ?? throw new ArgumentNullException(nameof(fileUri));
        }

        public async Task<(bool Success, Stream Stream)> TryGetChunkAsync(long offset, long length)
        {
            if (offset < m_cacheOffset || offset + length > m_cacheOffset + m_cache.Length)
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, m_fileUri);
                request.Headers.Range = new RangeHeaderValue(offset, offset + Math.Max(length, m_cacheSizeBytes) - 1);

                using var response = await s_httpClient.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return (false, Stream.Null);
                }

                m_cache = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                // A server that ignores the range sends the whole file.
                m_cacheOffset = response.StatusCode == HttpStatusCode.PartialContent ? offset : 0;
            }

            var start = offset - m_cacheOffset;
            if (start < 0 || start > m_cache.Length)
            {
                return (false, Stream.Null);
            }

            var count = (int)Math.Min(length, m_cache.Length - start);
            return (true, new MemoryStream(m_cache, (int)start, count, writable: false));
        }

        public async Task<long> GetFileLengthAsync()
        {
            using var request = new HttpRequestMessage(HttpMethod.Head, m_fileUri);
            using var response = await s_httpClient.SendAsync(request).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            return response.Content.Headers.ContentLength ?? throw new IOException($"The server did not give the length of {m_fileUri}.");
        }
    }
}
