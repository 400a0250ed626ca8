/*
 * Declares the file-system actions the app needs: prompting for an existing or new file location,
 * checking free space on a path's volume, and opening a directory.
 */
using Microsoft.Maui.Storage;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Services
{
    public interface IFileSystemService
    {
        /// <summary>
        /// Both prompts return a nullable string, so callers must handle a null result.
        /// </summary>
        Task<string?> PromptForFileLocationAsync(FilePickerFileType? fileTypes = null);

        Task<string?> PromptForNewFileLocationAsync(string initialPath, string fileName, CancellationToken cancellationToken);

        bool VolumeContainsSufficientFreeSpace(string path, long requiredFreeSpace);

        void OpenDirectory(string path);
    }
}
