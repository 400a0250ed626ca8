using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Importers are built per album with its filing info and a callback for paths they add.
    /// </summary>
    public delegate IFileImporter FileImporterFactory(IAlbumFilingInfo albumFilingInfo, System.Action<System.Collections.Generic.IEnumerable<string>> membersAdded);

    public interface IFileImporter
    {
        Task<string> ImportFileAsync(IImportableFile importableFile, CancellationToken cancellationToken);
    }
}
