/*
 * Declares a file store split across storage tiers. Creating, writing, copying and moving take a
 * target tier that defaults to Persistent, and lookups, reads and writes pair their result with a
 * StorageTier. Reads and writes are asynchronous, while directory, copy, move and delete
 * operations are synchronous. Directories can also be flagged as cache groups.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    using System.IO;

    public interface ITieredLocalStorage
    {
        void CreateDirectory(string path, StorageTier creationTier = StorageTier.Persistent);
        /// <summary>
        /// Returns a bool instead of throwing, so callers must check it.
        /// </summary>
        bool CreateFile(string fileName, StorageTier creationTier = StorageTier.Persistent);
        (bool exists, StorageTier tier) Exists(string fileName);

        #region Read

        Task<(byte[] result, StorageTier tier)> ReadAllAsync(string fileName, CancellationToken cancellationToken);
        /// <summary>
        /// Reads a byte range: the offset is a long so large files can be addressed, while the
        /// length is an int because the result is a single array.
        /// </summary>
        Task<(byte[] result, StorageTier tier)> ReadAsync(string fileName, long offset, int length, CancellationToken cancellationToken);

        #endregion

        #region Write

        Task<(bool success, StorageTier tier)> WriteAsync(string fileName, byte[] data, StorageTier creationTier = StorageTier.Persistent);
        /// <summary>
        /// Offset variant of the write above; the creation tier is a parameter for a file that does
        /// not exist yet.
        /// </summary>
        Task<(bool success, StorageTier tier)> WriteAsync(string fileName, long offset, byte[] data, StorageTier creationTier = StorageTier.Persistent);
        
        #endregion

        #region Delete

        bool DeleteFile(string fileName);

        #endregion

        #region Streaming

        (IFileWriter fileWriter, StorageTier tier) OpenWrite(string fileName, bool noOverwrite = true, StorageTier creationTier = StorageTier.Persistent);

        #endregion

        #region Copy

        void CopyFile(string sourceFileName, string destinationFileName, bool overwrite, StorageTier creationTier = StorageTier.Persistent);
        void CopyFileFromPath(string sourcePath, string destinationFileName, bool overwrite, StorageTier creationTier = StorageTier.Persistent);

        #endregion

        #region Move

        void MoveFile(string sourceFileName, string destinationFileName, StorageTier creationTier = StorageTier.Persistent);
        void MoveFileFromPath(string sourcePath, string destinationFileName, StorageTier creationTier = StorageTier.Persistent);

        #endregion

        /// <summary>
        /// Takes a file name and a target tier, and reports the outcome as a bool.
        /// </summary>
        bool ChangeTier(string fileName, StorageTier tier);

        (string path, StorageTier tier) GetFilePath(string fileName, bool createDirectoryPath = false);

        void DeleteDirectory(string path, bool recursive);

        bool DirectoryExists(string path);
        /// <summary>
        /// Lists one tier per call, Persistent unless stated, and returns plain names without a
        /// tier.
        /// </summary>
        IEnumerable<string> EnumerateFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly, StorageTier tier = StorageTier.Persistent);

        /// <summary>
        /// Sets the flag that IsCacheGroup reads back for the same directory path.
        /// </summary>
        void UpdateCacheGroup(string directoryPath, bool isCacheGroup);
        bool IsCacheGroup(string directoryPath);
    }
}
