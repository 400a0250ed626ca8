// Linux counterparts of the Windows head's platform services (GalriRa.Apex.WinUI WindowsServiceProviderFactory):
// the file system service with the save prompt (the core one throws for it) and the folder shown
// as a printed line, and the windowing service.
using GalriRa.Apex.Core.Services;
using Microsoft.Maui.Storage;
using Qualefen.Logging;

namespace GalriRa.Apex.Linux.Platform;

public class LinuxFileSystemService(ILogger logger, Qualefen.Threading.IDispatcher dispatcher, IFilePicker filePicker)
    : FileSystemService(logger, dispatcher, filePicker)
{
    public override async Task<string?> PromptForNewFileLocationAsync(string initialPath, string fileName, CancellationToken cancellationToken)
    {
        var path = await Terminal.PromptAsync($"Save dialog: {Path.Combine(initialPath ?? "", fileName ?? "")} (path)").WaitAsync(cancellationToken);
        return path is null ? null : Path.GetFullPath(path);
    }

    /// <summary>
    /// The file browser is a stand-in too: it prints the folder it was asked to show.
    /// </summary>
    public override void OpenDirectory(string path) => Terminal.WriteLine($"Folder: {Path.GetDirectoryName(path)}");
}

public class LinuxWindowingService : IWindowingService
{
    private readonly HashSet<IWindow> m_unclosable = [];

    public void DisableClose(IWindow window) => m_unclosable.Add(window);

    public void EnableClose(IWindow window) => m_unclosable.Remove(window);
}
