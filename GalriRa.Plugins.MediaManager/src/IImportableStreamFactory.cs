/*
 * Wraps a Xamarin.Essentials FileResult as an importable stream.
 */
using Xamarin.Essentials;

namespace GalriRa.Plugins.MediaManager
{
    public interface IImportableStreamFactory
    {
        IImportableStream Create(FileResult fileResult);
    }
}
