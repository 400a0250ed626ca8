/*
 * FileStorage keeps files under a root directory that is created when the instance is built. Each
 * file name a caller passes is joined to that root by GetFilePath, and every write, copy and move
 * first creates the target's parent directory through CreateDirectories. Byte writes and file
 * creation go through m_files, while reads, stream writes and OpenWrite go through
 * m_fileStreamFactory. An UnauthorizedAccessException is logged and rethrown with the name added.
 * IOException, NotSupportedException and ArgumentException are logged and turned into a false or
 * null result in most methods, but CreateDirectory rethrows them, and the copy, move and directory
 * methods catch nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Persistence;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Implementation of the file storage.
    /// </summary>
    public class FileStorage : IFileStorage, ILocalStorage
    {
        /// <summary>
        /// Receives every exception that a method catches, before the method rethrows it or returns
        /// a failure value.
        /// </summary>
        private readonly ILogger m_logger;
        private readonly IFiles m_files;
        private readonly IFileStreamFactory m_fileStreamFactory;
        private readonly string m_path;

        /// <summary>
        /// Buffer size passed to CopyToAsync in ReadAllAsync. Other reads and writes use their own
        /// sizes.
        /// </summary>
        private const int s_copyBufferSize = 4096;

        /// <summary>
        /// Creates a new <see cref="FileStorage"/> instance.
        /// </summary>
        /// <param name="path">The file storage directory path.</param>
        /// <param name="logger">The logging instance.</param>
        /// <param name="files">The <see cref="IFiles"/> instance.</param>
        /// <param name="fileStreamFactory">The <see cref="IFileStreamFactory"/> instance for the desired
        /// platform handling.</param>
        public FileStorage(string path, ILogger logger, IFiles files, IFileStreamFactory fileStreamFactory)
        {
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_fileStreamFactory = fileStreamFactory ?? throw new ArgumentNullException(nameof(fileStreamFactory));
            // ThrowIfNullOrWhiteSpace returns the checked value, so the same call validates the
            // root path and stores it.
            m_path = path.ThrowIfNullOrWhiteSpace(nameof(path));

            // Creates the root at construction, so paths built later by combining with m_path
            // point under an existing directory.
            m_files.CreateDirectory(m_path);
        }

        #region Implementation of IFileStorage

        /// <inheritdoc />
        public void CreateDirectory(string path)
        {
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            // A path that ends in an extension, such as "logs.old", is taken for a file name and
            // rejected here.
            if (Path.HasExtension(path))
            {
                throw new IOException(path + " is not a directory.");
            }

            // The trailing separator matters because CreateDirectories creates only
            // GetDirectoryName of its argument. For "root/cache/" that is "root/cache", the
            // directory itself. Without the separator, "root/cache" would give "root", and only
            // the parent would be created.
            if (!path.EndsWith(Path.DirectorySeparatorChar) &&
                !path.EndsWith(Path.AltDirectorySeparatorChar))
            {
                path += Path.DirectorySeparatorChar.ToString();
            }

            // DirectoryExists joins the path to m_path itself, so the relative path is passed
            // here.
            if (DirectoryExists(path))
            {
                throw new IOException("Directory at " + path + " already exists.");
            }

            try
            {
                CreateDirectories(System.IO.Path.Combine(m_path, path));
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                // The new exception carries the requested path, and the original stays as its
                // inner exception.
                throw new UnauthorizedAccessException("Not allowed to create directory at " + path + ": " +
                                                      e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
                // Unlike the file methods, which return false, other I/O failures are rethrown
                // unchanged after logging.
                throw;
            }
        }

        /// <inheritdoc />
        public bool CreateFile(string fileName)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            string path = GetFilePath(fileName);
            // An existing file is reported as an ArgumentException, not as a false result.
            if (PathExists(path))
            {
                throw new ArgumentException("File with name " + fileName + " already exists.");
            }

            bool success = true;

            try
            {
                // Creating the parent directories first lets nested names such as "a/b/file.bin"
                // succeed.
                CreateDirectories(path);
                // The empty block only creates a zero-length file and closes its handle at once.
                using (Stream stream = m_files.Create(path))
                {
                }
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to create file with name " + fileName + ": " +
                                                      e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
                // Failures other than access denial are reported only through the false result and
                // the log.
                success = false;
            }

            return success;
        }

        /// <inheritdoc />
        public bool Exists(string fileName)
        {
            // GetFilePath throws for a null or whitespace name. Only a valid name reaches the
            // existence check.
            return PathExists(GetFilePath(fileName));
        }

        /// <inheritdoc />
        public async Task<byte[]?> ReadAllAsync(string fileName, CancellationToken cancellationToken)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            string filePath = GetFilePath(fileName);
            if (!PathExists(filePath))
            {
                // A missing file throws before any stream is opened. A read that fails later
                // returns null instead.
                throw new ArgumentException("File with name " + fileName + " does not exist.");
            }

            byte[]? result = null;

            try
            {
                using (IFileReader fileStream = m_fileStreamFactory.OpenRead(filePath))
                {
                    using (MemoryStream resultStream = new MemoryStream())
                    {
                        // Copies the whole file into memory, so the returned array is as large as
                        // the file.
                        await fileStream.CopyToAsync(resultStream, s_copyBufferSize, cancellationToken)
                            .ConfigureAwait(false);
                        result = resultStream.ToArray();
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                m_logger.LogException(e);
                // Cancellation is logged and rethrown as a new OperationCanceledException that
                // keeps the original as its inner exception.
                throw new OperationCanceledException("Read file has been canceled: " + e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to read file with name " + fileName + ": " +
                                                        e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                // The error is logged and result stays null, so callers get null for an I/O
                // failure but an exception for a missing file.
                m_logger.LogException(e);
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<byte[]?> ReadAsync(string fileName, long offset, int length, CancellationToken cancellationToken)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            string filePath = GetFilePath(fileName);
            if (!PathExists(filePath))
            {
                throw new ArgumentException("File with name " + fileName + " does not exist.");
            }

            byte[]? buffer = null;

            try
            {
                using (IFileReader fileReader = m_fileStreamFactory.OpenRead(filePath))
                {
                    // An offset past the end of the file is allowed. The read then returns no
                    // bytes, and the buffer is empty.
                    fileReader.Position = offset;

                    // Reads repeat until the requested length is filled or the end of the file is
                    // reached. A short read, such as 10 bytes left for a length of 100, returns
                    // only the 10 bytes read.
                    buffer = new byte[length];

                    int totalRead = 0;
                    int read;
                    // totalRead < length is checked before each read, so a length of 0 makes no
                    // read call and returns an empty array. A read that returns 0 marks the end of
                    // the file and ends the loop.
                    while (totalRead < length &&
                           (read = await fileReader.ReadAsync(buffer, totalRead, length - totalRead, cancellationToken).ConfigureAwait(false)) > 0)
                    {
                        totalRead += read;
                    }

                    if (totalRead < length)
                    {
                        // For example, a length of 100 with 10 bytes left gives totalRead 10, and
                        // the buffer shrinks to 10 bytes.
                        Array.Resize(ref buffer, totalRead);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                m_logger.LogException(e);
                throw new OperationCanceledException("Read file has been canceled: " + e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to read file with name " + fileName + ": " +
                                                        e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
                // The buffer may already be allocated or partly filled, so it is reset to keep a
                // failed read from returning partial data.
                buffer = null;
            }

            return buffer;
        }

        /// <inheritdoc />
        public Task<bool> WriteAsync(string fileName, byte[] data)
        {
            // Writes at offset 0. An existing file is written over from its start and keeps any
            // bytes past the end of the data.
            return WriteAsync(fileName, 0, data);
        }

        /// <inheritdoc />
        public async Task<bool> WriteAsync(string fileName, long offset, byte[] data)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // data is checked before the try block, so a null array throws instead of giving a
            // false result.
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            bool success = true;
            try
            {
                string path = GetFilePath(fileName);
                // Creates missing parent directories before m_files.OpenWrite opens the file.
                CreateDirectories(path);

                // The file is opened with FileMode.OpenOrCreate, so an existing file keeps its
                // contents around the data. In a new file, an offset above zero leaves a
                // zero-filled gap before the data.
                using (Stream writeStream = m_files.OpenWrite(path))
                {
                    // Setting a negative position on a FileStream throws
                    // ArgumentOutOfRangeException, an ArgumentException, which the filter below
                    // turns into false.
                    writeStream.Position = offset;

                    // The write takes CancellationToken.None, so it cannot be canceled once
                    // started.
                    await writeStream.WriteAsync(data, 0, data.Length, CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to write to file with name " + fileName + ": " + e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
                success = false;
            }

            return success;
        }

        /// <inheritdoc />
        public bool DeleteFile(string fileName)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            bool success = true;

            try
            {
                string filePath = GetFilePath(fileName);
                // GetFilePath runs inside the try block, but fileName was already validated, so an
                // ArgumentException caught below comes from the delete call.
                m_files.Delete(filePath);
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to delete file with name " + fileName + ": " +
                                                        e.Message, e);
            }
            catch (DirectoryNotFoundException)
            {
                // Intentionally no logging here -- this can happen in highly concurrent scenarios, where
                // the parent directory is deleted in between checking for the file and its parent directory
                // existing and the deletion.
                // There are no negative side-effects in this case.
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
                // As with writes, only access denial escapes as an exception. Other failures give
                // false.
                success = false;
            }

            return success;
        }

        /// <inheritdoc />
        public void CopyFile(string sourceFileName, string destinationFileName, bool overwrite)
        {
            sourceFileName.ThrowIfNullOrWhiteSpace(nameof(sourceFileName));

            string sourcePath = GetFilePath(sourceFileName);
            if (!PathExists(sourcePath))
            {
                // A missing source throws here. The path-based variant makes no such check.
                throw new ArgumentException("File with name " + sourceFileName + " does not exist.");
            }

            // Passes the resolved full path, so both copy variants share one implementation.
            CopyFileFromPath(sourcePath, destinationFileName, overwrite);
        }

        /// <inheritdoc />
        public void CopyFileFromPath(string sourcePath, string destinationFileName, bool overwrite)
        {
            sourcePath.ThrowIfNullOrWhiteSpace(nameof(sourcePath));
            // sourcePath is used as given and is not joined to the root, so this method can copy
            // from anywhere the process can read.
            destinationFileName.ThrowIfNullOrWhiteSpace(nameof(destinationFileName));

            string destinationPath = GetFilePath(destinationFileName);
            CreateDirectories(destinationPath);

            // No try block here, so copy failures reach the caller without being logged.
            m_files.Copy(sourcePath, destinationPath, overwrite);
        }

        /// <inheritdoc />
        public void MoveFile(string sourceFileName, string destinationFileName)
        {
            sourceFileName.ThrowIfNullOrWhiteSpace(nameof(sourceFileName));

            string sourcePath = GetFilePath(sourceFileName);
            if (!PathExists(sourcePath))
            {
                throw new ArgumentException("File with name " + sourceFileName + " does not exist.");
            }

            // Hands the resolved full source path to the path-based move, which joins only the
            // destination to the root.
            MoveFileFromPath(sourcePath, destinationFileName);
        }

        /// <inheritdoc />
        public void MoveFileFromPath(string sourcePath, string destinationFileName)
        {
            sourcePath.ThrowIfNullOrWhiteSpace(nameof(sourcePath));
            destinationFileName.ThrowIfNullOrWhiteSpace(nameof(destinationFileName));

            string destinationPath = GetFilePath(destinationFileName);
            CreateDirectories(destinationPath);

            // As with copying, move failures are not caught or logged.
            m_files.Move(sourcePath, destinationPath);
        }

        #endregion

        #region Implementation of ILocalStorage

        /// <inheritdoc />
        public string GetFilePath(string fileName, bool createDirectoryPath = false)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));
            
            string path = System.IO.Path.Combine(m_path, fileName);
            if (createDirectoryPath)
            {
                // Callers that open the file themselves can ask for its parent directory to be
                // created first.
                CreateDirectories(path);
            }

            return path;
        }

        #endregion

        #region Implementation of IFileStorage

        /// <inheritdoc />
        public IFileWriter OpenWrite(string fileName, bool noOverwrite = true)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            string path = GetFilePath(fileName);
            CreateDirectories(path);

            // With the factory shown, noOverwrite true opens with FileMode.CreateNew, which fails
            // if the file exists, and false uses FileMode.Create, which truncates. Exceptions are
            // not caught here, and the caller owns and must dispose the writer.
            return m_fileStreamFactory.OpenWrite(path, noOverwrite);
        }

        /// <inheritdoc />
        public void DeleteDirectory(string path, bool recursive)
        {
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            string fullDirectoryPath = System.IO.Path.Combine(m_path, path);
            // No existence check or try block, so the caller gets any exception from m_files
            // unchanged.
            m_files.DeleteDirectory(fullDirectoryPath, recursive);
        }

        /// <inheritdoc />
        public bool DirectoryExists(string path)
        {
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            string fullDirectoryPath = System.IO.Path.Combine(m_path, path);
            return m_files.DirectoryExists(fullDirectoryPath);
        }

        /// <inheritdoc />
        public IEnumerable<string> EnumerateFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // Enumerates from the root, so the pattern and option apply to the whole storage
            // directory.
            return m_files.EnumerateFiles(m_path, searchPattern, searchOption);
        }

        /// <inheritdoc />
        public async Task<bool> WriteAsync(string fileName, Stream stream)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));
            stream.ThrowIfNull(nameof(stream));
            
            // Starts false and becomes true only after the write finishes, so any caught failure
            // leaves it false.
            bool success = false;

            try
            {
                string path = GetFilePath(fileName);
                CreateDirectories(path);

                // Passing true means CreateNew, so an existing file makes the open throw an
                // IOException, and the method returns false.
                using (IFileWriter writeStream = m_fileStreamFactory.OpenWrite(path, true))
                {
                    // FileWriter.WriteAsync requires a readable stream and rewinds it to position
                    // 0. A non-readable or non-seekable stream raises NotSupportedException, which
                    // is caught below and gives false.
                    await writeStream.WriteAsync(stream).ConfigureAwait(false);
                }

                success = true;
            }
            catch (UnauthorizedAccessException e)
            {
                m_logger.LogException(e);
                throw new UnauthorizedAccessException("Not allowed to write to file with name " + fileName + ": " + e.Message, e);
            }
            catch (Exception e)
                when (e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                m_logger.LogException(e);
            }

            return success;
        }

        #endregion

        private bool PathExists(string path)
        {
            return m_files.Exists(path);
        }

        private void CreateDirectories(string filePath)
        {
            string? directory = Path.GetDirectoryName(filePath);
            // For "root/a/b.bin" this creates "root/a". Only the parent is created, never a
            // directory for the last path segment.
            m_files.CreateDirectory(directory);
        }
    }
}
