/*
 * Lets the user pick files and returns the chosen FileResult entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GalriRa.Plugins.MediaManager
{
    public interface IMp4FilePicker
    {
        Task<IEnumerable<FileResult>> SelectFilesAsync(string androidPromptMessage);
    }
}
