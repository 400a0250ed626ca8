/*
 * Imports one stream into an album. The filing info picks the member's file name and full path,
 * the source stream is copied into a newly created file at that path, and the membersAdded
 * callback is told the path before the file name is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.IO;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Writes the importable's stream to a new file in the album under a free name and gives the
    /// member name.
    /// </summary>
    public class StreamImporter : IStreamImporter
    {
        private readonly IFiles m_files;
        private readonly IAlbumFilingInfo m_albumFilingInfo;
        private readonly Action<IEnumerable<string>> m_membersAdded;

        public StreamImporter(IFiles files, IAlbumFilingInfo albumFilingInfo, Action<IEnumerable<string>> membersAdded)
        {
            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_albumFilingInfo = albumFilingInfo ?? throw new ArgumentNullException(nameof(albumFilingInfo));
            m_membersAdded = membersAdded ?? throw new ArgumentNullException(nameof(membersAdded));
        }

        public async Task<string> ImportStreamAsync(IImportableStream importableStream, CancellationToken cancellationToken)
        {
            // The path is where the copy goes and what the callback receives; the bare file name
            // is what the caller gets back.
            var (fileName, path) = m_albumFilingInfo.GetFileNameAndPath(importableStream);

            // Both streams are closed before the callback runs, so listeners are told only about a
            // fully written, closed file. If opening or copying throws or is cancelled, the
            // callback is not called.
            using (Stream source = await importableStream.OpenReadAsync(cancellationToken).ConfigureAwait(false))
            using (Stream target = m_files.Create(path))
            {
                await source.CopyToAsync(target, cancellationToken).ConfigureAwait(false);
            }

            m_membersAdded(new[] { path });
            return fileName;
        }
    }
}
