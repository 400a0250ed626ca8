using System;
using System.IO;
using GalriRa.Plugins.MediaManager.Interfaces;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// A file on the local file system, named by its path.
    /// </summary>
    public class LocalFileSource : IFileSource
    {
        private readonly string m_filePath;

        public LocalFileSource(string filePath)
        {
            m_filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        public bool Exists() => File.Exists(m_filePath);

        public Stream GetStream(FileMode mode, FileAccess access) => new FileStream(m_filePath, mode, access);
    }
}
