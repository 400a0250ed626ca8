/*
 * Wraps the MAUI file picker and a few file-system helpers. Picking runs through the dispatcher
 * with MP4 files as the default filter, logs the chosen path and turns a cancelled task into null.
 * Free space is checked on the drive of a given path. Opening a directory launches the shell on
 * the folder that contains a path. Prompting for a new file location throws here unless a subclass
 * overrides it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Qualefen.Logging;
using Qualefen.Threading;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace GalriRa.Apex.Core.Services
{
    public class FileSystemService :
        IFileSystemService
    {
        public FileSystemService(ILogger logger,
            IDispatcher dispatcher,
            IFilePicker filePicker)
        {
            m_logger = logger;
            m_dispatcher = dispatcher;
            m_filePicker = filePicker;
        }

        public async Task<string?> PromptForFileLocationAsync(FilePickerFileType? fileTypes = null)
        {
            string? filePath = null;
            try
            {
                // The picker runs on the dispatcher's thread, and this method resumes when the
                // pick completes.
                filePath = await m_dispatcher.InvokeAsync(
                    () => InvokeFilePicker(fileTypes ?? s_videoFileTypes));
                // A dismissed picker gives null, which is logged as an empty path.
                m_logger.Log(LogSeverity.Information, $"Selected file path: {filePath}");
            }
            catch (TaskCanceledException)
            {
                // Nothing to do if task is cancelled
            }

            return filePath;
        }

        public virtual Task<string?> PromptForNewFileLocationAsync(string initialPath, string fileName, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public bool VolumeContainsSufficientFreeSpace(string path, long requiredFreeSpace)
        {
            var driveInfo = new DriveInfo(path);
            // Enough space when the available bytes equal or exceed the requirement, so a
            // requirement of zero always passes.
            return driveInfo.AvailableFreeSpace >= requiredFreeSpace;
        }

        [ExcludeFromCodeCoverage]
        public virtual void OpenDirectory(string path)
        {
            // Virtual so a platform subclass can show the folder its own way. Shell execution opens the folder containing the file in the platform's file browser,
            // not the file itself.
            _ = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = Path.GetDirectoryName(path)!,
                UseShellExecute = true
            });
        }

        private async Task<string?> InvokeFilePicker(FilePickerFileType fileTypes)
        {
            var pickedFile = await m_filePicker.PickAsync(new PickOptions
                {
                    FileTypes = fileTypes
                });
            // PickAsync returns null when nothing is chosen, and that null is passed through.
            return pickedFile?.FullPath;
        }

        private readonly ILogger m_logger;
        private readonly IDispatcher m_dispatcher;
        private readonly IFilePicker m_filePicker;

        /// <summary>
        /// Default filter for picking: the WinUI entry lists the extension with a leading dot, the
        /// Mac Catalyst one without, and no other platform has an entry.
        /// </summary>
        private static readonly FilePickerFileType s_videoFileTypes = new(
            new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.WinUI, [ ".mp4" ] },
                { DevicePlatform.MacCatalyst, [ "mp4" ] },
            });
    }
}
