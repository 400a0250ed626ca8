using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.Outings;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Persists a parsed v5 file as an outing.
/// </summary>
public interface IGalriRaRecordingImporter
{
    /// <summary>
    /// Writes an outing to the persistence store and returns an outing.
    /// </summary>
    /// <param name="file">Container with all data types</param>
    /// <param name="progress">Optional progress to provide feedback to the user about progress</param>
    /// <param name="cancellationToken">When triggered aborts the given operation.</param>
    Task<IOuting> ImportAsync(
        IGalriRaV5File file,
        IProgress<(long processed, long total)> progress = null,
        CancellationToken cancellationToken = default
    );
}
