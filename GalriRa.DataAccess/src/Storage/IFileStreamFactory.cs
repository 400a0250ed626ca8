using System.IO;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for a file system wrapper that can be used to abstract
    /// away file handling.
    /// </summary>
    public interface IFileStreamFactory
    {
        /// <summary>
        /// Opens a readable stream for the file at the given path.
        /// </summary>
        /// <param name="path">The absolute path of the file to open.</param>
        /// <returns>A <see cref="IFileReader"/> object that can be used to access the opened file.</returns>
        IFileReader OpenRead(string path);

        /// <summary>
        /// Obtains a writeable stream for the file at the given path.
        /// </summary>
        /// <param name="path">The absolute path of the file to open.</param>
        /// <param name="noOverwrite">If true, a file that exists will not be overwritten.</param>
        /// <returns>A <see cref="IFileWriter"/> object that can be used to access the opened file.</returns>
        IFileWriter OpenWrite(string path, bool noOverwrite = true);

        /// <summary>
        /// Obtains a readable stream for a the given file at the given path.
        /// </summary>
        /// <param name="path">The absolute path of the file to open.</param>
        FileStream OpenReadStream(string path);
    }
}
