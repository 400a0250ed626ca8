/*
 * Maps between files on disk and members of one album directory. GetFileNameAndPath picks a file
 * name that does not clash with an existing file, for content being imported. GetMemberName turns
 * a path found under the album back into a member name relative to the album. The album path
 * prefix is worked out once in the constructor, using the same Combine call that builds member
 * paths, so both directions agree on the separator.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Builds the filing info for one album directory path.
    /// </summary>
    public delegate IAlbumFilingInfo AlbumFilingInfoFactory(string albumPath);

    public interface IAlbumFilingInfo
    {
        string GetMemberName(string albumMemberPath);
        (string FileName, string Path) GetFileNameAndPath(IImportable importable);
    }

    public class FilingSystemAlbumInfo : IAlbumFilingInfo
    {
        private readonly string m_albumPath;
        private readonly string m_memberPathPrefix;
        private readonly IFiles m_files;
        private readonly IPaths m_paths;
        private readonly IPlatformFilingInfo m_platformFilingInfo;

        public FilingSystemAlbumInfo(IFiles files, IPaths paths, string albumPath, IPlatformFilingInfo platformFilingInfo)
        {
            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_paths = paths ?? throw new ArgumentNullException(nameof(paths));
            m_albumPath = albumPath ?? throw new ArgumentNullException(nameof(albumPath));
            m_platformFilingInfo = platformFilingInfo ?? throw new ArgumentNullException(nameof(platformFilingInfo));

            // Combining with a placeholder and cutting it off again leaves the album path plus
            // whatever separator Combine inserts. For example, "/m/a" gives "/m/a/0", and the
            // prefix becomes "/m/a/".
            var tempFilePath = m_paths.Combine(m_albumPath, "0");
            m_memberPathPrefix = tempFilePath.Substring(0, tempFilePath.Length - "0".Length);
        }

        public (string FileName, string Path) GetFileNameAndPath(IImportable importable)
        {
            if (importable is null)
            {
                throw new ArgumentNullException(nameof(importable));
            }

            var fileName = importable.FileName;
            var fileNameWithoutExtension = m_paths.GetFileNameWithoutExtension(fileName);
            var extension = m_paths.GetExtension(fileName);

            // The original name is tried first. If "clip.mp4" exists, the loop tries "clip_0.mp4",
            // then "clip_1.mp4", and so on until no file exists. Existence is checked only at the
            // time of this call.
            var filePath = m_paths.Combine(m_albumPath, fileName);
            var attemptIndex = 0;
            while (m_files.Exists(filePath))
            {
                fileName = $"{fileNameWithoutExtension}_{attemptIndex++}{extension}";
                filePath = m_paths.Combine(m_albumPath, fileName);
            }

            return (fileName, filePath);
        }

        public string GetMemberName(string albumMemberPath)
        {
            if (albumMemberPath is null)
            {
                throw new ArgumentNullException(nameof(albumMemberPath));
            }

            // The platform copy prefix is removed first, so that such paths still match the album
            // prefix.
            albumMemberPath = m_platformFilingInfo.StripCopyFilePrefix(albumMemberPath);

            // Ordinal, case-sensitive match. Paths outside the album return null, and enumeration
            // skips them.
            if (!albumMemberPath.StartsWith(m_memberPathPrefix, StringComparison.Ordinal))
            {
                return null;
            }

            // Any subfolder part is kept. For example, "/m/a/sub/x.mp4" becomes "sub/x.mp4".
            return albumMemberPath.Substring(m_memberPathPrefix.Length);
        }
    }
}
