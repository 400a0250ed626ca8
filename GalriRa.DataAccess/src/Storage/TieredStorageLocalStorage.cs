/*
 * Adapts a tiered storage to the single-tier ILocalStorage contract. Each member forwards to the
 * wrapped instance, passes StorageTier.Persistent wherever a creation or enumeration tier is
 * required, and drops the tier from any tuple result. Reads, existence checks, path lookups and
 * deletions take no tier here, so they behave as the wrapped storage defines. With
 * TieredLocalStorage, that means they look in both tiers without telling the caller which tier
 * answered. ChangeTier and the Tiered property stay exposed for callers that need explicit tier
 * control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// An implementation of <see cref="ILocalStorage"/> that wraps
    /// an <see cref="ITieredLocalStorage"/> instance
    /// and performs its operations with the persistent tier as the creation tier.
    /// </summary>
    public class TieredStorageLocalStorage
        : ITieredStorageLocalStorage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TieredStorageLocalStorage"/> class.
        /// </summary>
        /// <param name="storage">
        /// An <see cref="ITieredLocalStorage"/> that facilitates access
        /// to a tiered memory system.
        /// </param>
        public TieredStorageLocalStorage(ITieredLocalStorage storage)
        {
            // A null storage fails right away, so no forwarding member has to check Tiered.
            Tiered = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        /// <inheritdoc/>
        public ITieredLocalStorage Tiered { get; }

        /// <inheritdoc/>
        public bool ChangeTier(string fileName, StorageTier tier)
            => Tiered.ChangeTier(fileName, tier);

        #region ILocalStorage

        /// <inheritdoc/>
        public void CreateDirectory(string path)
            => Tiered.CreateDirectory(path, StorageTier.Persistent);

        /// <inheritdoc/>
        public bool CreateFile(string fileName)
            => Tiered.CreateFile(fileName, StorageTier.Persistent);

        /// <inheritdoc/>
        public bool Exists(string fileName)
            => Tiered.Exists(fileName).exists;

        /// <inheritdoc/>
        public Task<byte[]> ReadAllAsync(string fileName, CancellationToken cancellationToken)
            => Unwrap(Tiered.ReadAllAsync(fileName, cancellationToken));

        /// <inheritdoc/>
        public Task<byte[]> ReadAsync(string fileName, long offset, int length, CancellationToken cancellationToken)
            => Unwrap(Tiered.ReadAsync(fileName, offset, length, cancellationToken));

        /// <inheritdoc/>
        public Task<bool> WriteAsync(string fileName, byte[] data)
            => Unwrap(Tiered.WriteAsync(fileName, data, StorageTier.Persistent));

        /// <inheritdoc/>
        public Task<bool> WriteAsync(string fileName, long offset, byte[] data)
            => Unwrap(Tiered.WriteAsync(fileName, offset, data, StorageTier.Persistent));

        /// <inheritdoc/>
        public bool DeleteFile(string fileName)
            => Tiered.DeleteFile(fileName);

        /// <inheritdoc/>
        public IFileWriter OpenWrite(string fileName, bool noOverwrite = true)
            => Tiered.OpenWrite(fileName, noOverwrite, StorageTier.Persistent).fileWriter;

        /// <inheritdoc/>
        public void CopyFile(string sourceFileName, string destinationFileName, bool overwrite)
            => Tiered.CopyFile(sourceFileName, destinationFileName, overwrite, StorageTier.Persistent);

        /// <inheritdoc/>
        public void CopyFileFromPath(string sourcePath, string destinationFileName, bool overwrite)
            => Tiered.CopyFileFromPath(sourcePath, destinationFileName, overwrite, StorageTier.Persistent);

        /// <inheritdoc/>
        public void MoveFile(string sourceFileName, string destinationFileName)
            => Tiered.MoveFile(sourceFileName, destinationFileName, StorageTier.Persistent);

        /// <inheritdoc/>
        public void MoveFileFromPath(string sourcePath, string destinationFileName)
            => Tiered.MoveFileFromPath(sourcePath, destinationFileName, StorageTier.Persistent);

        /// <inheritdoc/>
        public string GetFilePath(string fileName, bool createDirectoryPath = false)
            => Tiered.GetFilePath(fileName, createDirectoryPath).path;

        /// <inheritdoc/>
        public bool DirectoryExists(string path)
            => Tiered.DirectoryExists(path);

        /// <inheritdoc/>
        public void DeleteDirectory(string path, bool recursive)
            => Tiered.DeleteDirectory(path, recursive);

        /// <inheritdoc/>
        public IEnumerable<string> EnumerateFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Tiered.EnumerateFiles(searchPattern, searchOption, StorageTier.Persistent);

        #endregion ILocalStorage

        /// <summary>
        /// Awaits the tiered result and keeps only its value, discarding which tier served it. Any
        /// exception from the task propagates to the caller unchanged.
        /// </summary>
        private static async Task<T> Unwrap<T>(Task<(T, StorageTier)> task)
            => (await task.ConfigureAwait(false)).Item1;
    }
}
