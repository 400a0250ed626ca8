/*
 * Opens file export sessions from a default name and a starting location. One variant overwrites
 * or creates the file and the other overwrites, and each yields an IFileExportSession that is
 * disposable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.FileSharing
{
    public interface IFileExporter
    {
        Task<IFileExportSession> StartOverwriteOrCreateAsync(
            string defaultName,
            FileExporterStartingLocation startingLocation,
            CancellationToken cancellationToken = default);

        Task<IFileExportSession> StartOverwriteAsync(
            string defaultName,
            FileExporterStartingLocation startingLocation,
            CancellationToken cancellationToken = default);
    }
}
