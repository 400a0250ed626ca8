/*
 * Imports an existing file into an album. It asks the album's filing info for a free file name and
 * full path, then either copies the file there or moves it, depending on KeepOriginal. After that
 * it reports the new path through the membersAdded callback and returns the chosen file name. The
 * work runs synchronously, and the result comes back as an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.IO;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// An album calls this factory with its own filing info and callback, so each importer writes
    /// into that album and notifies it.
    /// </summary>
    public delegate IFileImporter FileImporterFactory(IAlbumFilingInfo albumFilingInfo, System.Action<System.Collections.Generic.IEnumerable<string>> membersAdded);

    public interface IFileImporter
    {
        Task<string> ImportFileAsync(IImportableFile importableFile, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Copies the file into the album under a free name, or moves it when the original need not be
    /// kept, and gives the member name.
    /// </summary>
    public class FileImporter : IFileImporter
    {
        private readonly IFiles m_files;
        private readonly IAlbumFilingInfo m_albumFilingInfo;
        private readonly Action<IEnumerable<string>> m_membersAdded;

        public FileImporter(IFiles files, IAlbumFilingInfo albumFilingInfo, Action<IEnumerable<string>> membersAdded)
        {
            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_albumFilingInfo = albumFilingInfo ?? throw new ArgumentNullException(nameof(albumFilingInfo));
            m_membersAdded = membersAdded ?? throw new ArgumentNullException(nameof(membersAdded));
        }

        public Task<string> ImportFileAsync(IImportableFile importableFile, CancellationToken cancellationToken)
        {
            // Cancellation is checked once, before any disk work; it is not observed after the
            // copy or move begins.
            cancellationToken.ThrowIfCancellationRequested();
            // The name is picked here, and the file is written in a separate later step.
            var (fileName, path) = m_albumFilingInfo.GetFileNameAndPath(importableFile);

            if (importableFile.KeepOriginal)
            {
                // The original stays at Location. The third argument passed to Copy is false.
                m_files.Copy(importableFile.Location, path, false);
            }
            else
            {
                m_files.Move(importableFile.Location, path);
            }

            // Runs only after the copy or move has returned. If either throws, no member is
            // reported.
            m_membersAdded(new[] { path });
            // Returns only the file name inside the album, not the full path that was reported
            // above.
            return Task.FromResult(fileName);
        }
    }
}
