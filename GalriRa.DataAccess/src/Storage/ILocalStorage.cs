using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for a file storage engine that can be use to read and write
    /// data.
    /// </summary>
    public interface ILocalStorage
    {
        /// <summary>
        /// Creates a directory at the given path if it doesn't already exist.
        /// </summary>
        /// <param name="path">The directory path to create.</param>
        void CreateDirectory(string path);

        /// <summary>
        /// Creates a file at the given path if it doesn't already exist.
        /// </summary>
        /// <param name="fileName">The file to create.</param>
        /// <returns>True if the file was created, otherwise false.</returns>
        bool CreateFile(string fileName);

        /// <summary>
        /// Checks to see if a file exists at the given path.
        /// </summary>
        /// <param name="fileName">The path of the file to check.</param>
        /// <returns>True if a file exists, otherwise false.</returns>
        bool Exists(string fileName);

        /// <summary>
        /// Asynchrously reads a file at the given location.
        /// </summary>
        /// <param name="fileName">The path of the file to read.</param>
        /// <param name="cancellationToken">A token used to cancel the operation.</param>
        /// <returns>A byte array containing the file's data.</returns>
        Task<byte[]> ReadAllAsync(string fileName, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously Reads a portion of a file at the given location.
        /// </summary>
        /// <param name="fileName">The path of the file to read.</param>
        /// <param name="offset">The offset to begin reading the data at.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <param name="cancellationToken">A token used to cancel the operation..</param>
        /// <returns>A byte array containing the data read.</returns>
        Task<byte[]> ReadAsync(string fileName, long offset, int length, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously writes the given data to a file at the given location.
        /// </summary>
        /// <param name="fileName">The location of the file to write to.</param>
        /// <param name="data">The data to write to the file.</param>
        /// <returns>True if the data was fully written, otherwise an <see cref="IOException"/> is thrown.</returns>
        /// <exception cref="IOException">The file could not be written.</exception>
        /// <exception cref="FileDoesNotExistException">The file could not be opened.</exception>
        Task<bool> WriteAsync(string fileName, byte[] data);

        /// <summary>
        /// Writes the given data to a file at the given location.
        /// </summary>
        /// <param name="fileName">The location of the file to write to.</param>
        /// <param name="offset">The offset to begin writing data at.</param>
        /// <param name="data">The data to write to the file.</param>
        /// <returns>True if the data was fully written, otherwise an <see cref="IOException"/> is thrown.</returns>
        /// <exception cref="IOException">The file could not be written.</exception>
        /// <exception cref="FileDoesNotExistException">The file could not be opened.</exception>
        Task<bool> WriteAsync(string fileName, long offset, byte[] data);

        /// <summary>
        /// Deletes a file from the file system.
        /// </summary>
        /// <param name="fileName">The file to delete.</param>
        /// <returns>True if the file was deleted, otherwise false.</returns>
        bool DeleteFile(string fileName);

        /// <summary>
        /// Attempts to open a stream that can be used to write data to a file.
        /// </summary>
        /// <param name="fileName">The file to open and write to.</param>
        /// <param name="noOverwrite">If true, a file that exists will not be overwritten.</param>
        IFileWriter OpenWrite(string fileName, bool noOverwrite = true);

        /// <summary>
        /// Copies an existing file to a new file. Overwriting a file of the same name is allowed.
        /// </summary>
        /// <param name="sourceFileName">The file to copy</param>
        /// <param name="destinationFileName">The name of the destination file. This cannot be a directory</param>
        /// <param name="overwrite">True, if the destination file can be overwritten.</param>
        void CopyFile(string sourceFileName, string destinationFileName, bool overwrite);

        /// <summary>
        /// Copies an existing file to a new file. Overwriting a file of the same name is allowed.
        /// </summary>
        /// <param name="sourcePath">The file to copy</param>
        /// <param name="destinationFileName">The name of the destination file. This cannot be a directory</param>
        /// <param name="overwrite">True, if the destination file can be overwritten.</param>
        void CopyFileFromPath(string sourcePath, string destinationFileName, bool overwrite);

        /// <summary>
        /// Moves a file. Overwrites are not allowed.
        /// </summary>
        /// <param name="sourceFileName">The file to move</param>
        /// <param name="destinationFileName">The name of the destination file. This cannot be a directory</param>
        void MoveFile(string sourceFileName, string destinationFileName);

        /// <summary>
        /// Moves a file. Overwrites are not allowed.
        /// </summary>
        /// <param name="sourcePath">The file to move</param>
        /// <param name="destinationFileName">The name of the destination file. This cannot be a directory</param>
        void MoveFileFromPath(string sourcePath, string destinationFileName);

        /// <summary>
        /// Gets the absolute path for a given file.
        /// </summary>
        /// <param name="fileName">The file to get the absolute path for.</param>
        /// <param name="createDirectoryPath">If true, the directory path of the file will be created on disk if it doesn't already exist.</param>
        string GetFilePath(string fileName, bool createDirectoryPath = false);

        /// <summary>
        /// Checks to see if a directory exists.
        /// </summary>
        /// <param name="path">The path of the directory to check.</param>
        bool DirectoryExists(string path);

        /// <summary>
        /// Deletes the directory at the given path.
        /// </summary>
        /// <param name="path">The path of the directory to delete.</param>
        /// <param name="recursive">Remove all files and directories recursively</param>
        void DeleteDirectory(string path, bool recursive);

        /// <summary>
        /// Enumerates the filenames matching the provided search pattern
        /// in the root of the local storage directory.
        /// </summary>
        /// <param name="searchPattern">The search pattern used to match filenames.</param>
        /// <param name="searchOption">A value indicating whether sub-directories should be
        /// enumerated.</param>
        IEnumerable<string> EnumerateFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
    }
}
