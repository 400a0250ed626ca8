/*
 * Contract for importing a stream into an album, together with a factory delegate that receives
 * the album's filing info and its member-added callback.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    public delegate IStreamImporter StreamImporterFactory(IAlbumFilingInfo albumFilingInfo, System.Action<System.Collections.Generic.IEnumerable<string>> membersAdded);

    public interface IStreamImporter
    {
        Task<string> ImportStreamAsync(IImportableStream importableStream, CancellationToken cancellationToken);
    }
}
