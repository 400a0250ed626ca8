/*
 * Maps album titles to folder paths under one root folder, and maps paths back to titles.
 * TryGetAlbumPath combines the root with a title that is a single valid file name.
 * TryGetAlbumDetails takes the last segment of a path as the title and accepts the path only if
 * mapping that title forward reproduces the same path string, so nested or foreign paths are
 * refused.
 */
using System;
using System.IO;
using Qualefen.IO;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Albums are the folders directly under a root folder: the title is the folder name and the
    /// album name is its path.
    /// </summary>
    public class LocalFilingSystemMediaManager : FilingSystemMediaManager
    {
        private readonly string m_rootPath;
        private readonly IPaths m_paths;

        public LocalFilingSystemMediaManager(string rootPath, AlbumFactory albumFactory, IFiles files, IPaths paths, ILogger logger, ITaskRunner taskRunner)
            : base(albumFactory, files, logger, taskRunner)
        {
            m_rootPath = rootPath ?? throw new ArgumentNullException(nameof(rootPath));
            m_paths = paths ?? throw new ArgumentNullException(nameof(paths));
        }

        protected override string TryGetAlbumPath(string albumTitle)
        {
            // Blank titles and titles containing invalid file name characters, which include the
            // directory separator, map to no path.
            if (string.IsNullOrWhiteSpace(albumTitle) || albumTitle.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }

            return m_paths.Combine(m_rootPath, albumTitle);
        }

        protected override (string albumPath, string albumTitle) TryGetAlbumDetails(string albumPath)
        {
            var albumTitle = albumPath is null ? null : m_paths.GetFileName(albumPath);
            // The comparison is an exact string match; a path written differently from what
            // Combine produces gives the default tuple, both parts null.
            return albumTitle is not null && TryGetAlbumPath(albumTitle) == albumPath ? (albumPath, albumTitle) : default;
        }
    }
}
