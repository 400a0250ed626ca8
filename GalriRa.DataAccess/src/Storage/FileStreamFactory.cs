using System.IO;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Provides the streams for local file operations.
    /// </summary>
    public class FileStreamFactory : IFileStreamFactory
    {
        /// <inheritdoc />
        public IFileReader OpenRead(string path)
        {
            // The caller owns the returned reader and writer and must dispose them.
            return new FileReader(path);
        }

        /// <inheritdoc />
        public IFileWriter OpenWrite(string path, bool noOverwrite = true)
        {
            return new FileWriter(path, noOverwrite);
        }

        /// <inheritdoc />
        public FileStream OpenReadStream(string path)
        {
            // FileMode.Open throws if the file is missing. The stream is opened for reading only and
            // allows other processes to keep reading or writing the file.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
    }
}
