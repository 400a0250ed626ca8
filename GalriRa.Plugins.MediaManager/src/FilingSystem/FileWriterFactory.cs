using System.IO;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Hands out writeable media on the local file system: the caller writes the file at Path.
    /// </summary>
    public class FileWriterFactory : IFileWriterFactory
    {
        public static IFileWriterFactory Instance { get; } = new FileWriterFactory();

        public Task<IWriteable> CreateAsync(string location)
        {
            // A member name holding separators lands in a subfolder, which must exist before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(location)));
            return Task.FromResult<IWriteable>(new FileWriteable(location));
        }

        private sealed class FileWriteable : IWriteable
        {
            public FileWriteable(string path)
            {
                Path = path;
            }

            public string Path { get; }

            // Writes go straight to the file, so nothing is held back to flush.
            public Task FlushAsync() => Task.CompletedTask;
        }
    }
}
