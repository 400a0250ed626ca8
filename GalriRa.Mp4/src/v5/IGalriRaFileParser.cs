/*
 * Parses GalriRa v5 files from an already opened MP4 file, a file path or an HTTP URI.
 * TryExtractOutingId returns only the outing id and may return null. For HTTP streams, the cache
 * size defaults to 2048.
 */
using System;
using GalriRa.DataAccess.Mp4;
using System.Threading;

namespace GalriRa.Mp4.v5;

public interface IGalriRaFileParser
{
    Guid? TryExtractOutingId(IMp4File mp4File, CancellationToken cancellationToken = default);

    IGalriRaV5File Parse(IMp4File mp4File, CancellationToken cancellationToken = default);

    IGalriRaV5File ParseFilePath(string filePath, CancellationToken cancellationToken = default);

    IGalriRaV5File ParseHttpStream(Uri fileUri, int streamCacheSizeBytes = 2048,
        CancellationToken cancellationToken = default);
}
