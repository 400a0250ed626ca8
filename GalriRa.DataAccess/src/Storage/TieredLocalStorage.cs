using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// An implementation of <see cref="ITieredLocalStorage"/>
    /// that provides access to a persistent and temporary storage medium.
    /// </summary>
    public class TieredLocalStorage
        : ITieredLocalStorage
    {
        /// <summary>
        /// Backs StorageTier.Persistent. Every lookup that searches both tiers tries this one
        /// first.
        /// </summary>
        private readonly ILocalStorage m_persistentStorage;
        /// <summary>
        /// Backs StorageTier.Cache and every other tier value, because GetStorage and Other treat
        /// any non-persistent value as the cache.
        /// </summary>
        private readonly ILocalStorage m_cacheStorage;
        private readonly IFiles m_files;
        /// <summary>
        /// Lazy, so the cache group manager is only resolved when a cache group method is first
        /// called.
        /// </summary>
        private readonly Lazy<ICacheGroupManager> m_cacheGroupManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TieredLocalStorage"/> class.
        /// </summary>
        /// <param name="persistentStorage">
        /// The <see cref="ILocalStorage"/> repository that backs the <see cref="StorageTier.Persistent"/> tier.
        /// </param>
        /// <param name="cacheStorage">
        /// The <see cref="ILocalStorage"/> repository that backs the <see cref="StorageTier.Cache"/> tier.
        /// </param>
        /// <param name="files">
        /// An <see cref="IFiles"/> provider that provides easier I/O
        /// with the file system via the <see cref="ILocalStorage"/> repositories.
        /// </param>
        /// <param name="cacheGroupManager">
        /// An <see cref="ICacheGroupManager"/> that manages definitions of 'Cache Groups' -
        /// file collections managed as a group within the cache.
        /// </param>
        public TieredLocalStorage(ILocalStorage persistentStorage, ILocalStorage cacheStorage, IFiles files, Lazy<ICacheGroupManager> cacheGroupManager)
        {
            m_persistentStorage = persistentStorage.ThrowIfNull(nameof(persistentStorage));
            m_cacheStorage = cacheStorage.ThrowIfNull(nameof(cacheStorage));
            m_files = files.ThrowIfNull(nameof(files));
            m_cacheGroupManager = cacheGroupManager.ThrowIfNull(nameof(cacheGroupManager));
        }

        /// <inheritdoc/>
        public void CreateDirectory(string path, StorageTier creationTier = StorageTier.Persistent)
        {
            // The directory may exist in only one tier, so the check below throws if it is already
            // in the other tier. A directory already in the creation tier is left to that storage.
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            // verify the path is not already present in the other tier
            if (GetStorage(Other(creationTier)).DirectoryExists(path))
                throw new ArgumentException($"Directory at {path} already exists.");

            // This is reached only when the other tier lacks the directory.
            GetStorage(creationTier).CreateDirectory(path);
        }

        /// <inheritdoc/>
        public bool CreateFile(string fileName, StorageTier creationTier = StorageTier.Persistent)
        {
            // A file name may live in only one tier. Creating it in one tier while the other
            // already holds it would leave two versions.
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // verify the file is not already present in the other tier
            if (GetStorage(Other(creationTier)).Exists(fileName))
                throw new ArgumentException($"File with name {fileName} already exists.");

            // The result reports what the backing storage's CreateFile returned. The other tier
            // has already been ruled out.
            return GetStorage(creationTier).CreateFile(fileName);
        }

        /// <inheritdoc/>
        public (bool exists, StorageTier tier) Exists(string fileName)
        {
            // check each storage for the existence of the file,
            // starting with the persistent storage
            if (Exists(fileName, StorageTier.Persistent))
                return (true, StorageTier.Persistent);
            else if (Exists(fileName, StorageTier.Cache))
                return (true, StorageTier.Cache);

            // When the file is in neither tier, the tier is Persistent only as a placeholder.
            // Callers must check exists first.
            return (false, StorageTier.Persistent);
        }

        /// <inheritdoc/>
        public Task<(byte[] result, StorageTier tier)> ReadAllAsync(string fileName, CancellationToken cancellationToken)
        {
            // Null or blank names throw here instead of reaching either storage.
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // iterate through the storages in tier order, checking for a result,
            // until one is found or all are exhausted
            return ForEachUntilSuccessAsync(storage => storage.ReadAllAsync(fileName, cancellationToken),
                                            result => result is null);
        }

        /// <inheritdoc/>
        public Task<(byte[] result, StorageTier tier)> ReadAsync(string fileName, long offset, int length, CancellationToken cancellationToken)
        {
            // Offset and length are passed through unchecked. Range rules belong to the backing
            // storage.
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // iterate through the storages in tier order, checking for a result,
            // until one is found or all are exhausted
            return ForEachUntilSuccessAsync(storage => storage.ReadAsync(fileName, offset, length, cancellationToken),
                                            result => result is null);
        }

        /// <inheritdoc/>
        public Task<(bool success, StorageTier tier)> WriteAsync(string fileName, byte[] data, StorageTier creationTier = StorageTier.Persistent)
            => WriteAsync(fileName, 0, data, creationTier);

        /// <inheritdoc/>
        public async Task<(bool success, StorageTier tier)> WriteAsync(string fileName, long offset, byte[] data, StorageTier creationTier = StorageTier.Persistent)
        {
            // Blank names throw before the tier lookup touches either storage.
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // A null payload is rejected, but an empty array is passed on as a write.
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            // verify what tier (if any) the write update should be performed to fall on
            // then attempt to write from that tier
            var tier = VerifyTier(fileName, creationTier);
            // The returned tier is the one actually written. It differs from creationTier when the
            // file already lived in the other tier.
            return (await GetStorage(tier).WriteAsync(fileName, offset, data).ConfigureAwait(false), tier);
        }

        /// <inheritdoc/>
        public bool DeleteFile(string fileName)
        {
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // Both deletes always run, so a failure in the persistent tier never leaves the cache
            // copy behind.
            bool persistentDeleted;
            try
            {
                // Only the listed I/O and argument exceptions are swallowed here. Others propagate
                // before the cache delete runs.
                persistentDeleted = m_persistentStorage.DeleteFile(fileName);
            }
            catch (Exception exc) when (exc is UnauthorizedAccessException ||
                                        exc is IOException ||
                                        exc is NotSupportedException ||
                                        exc is ArgumentException)
            {
                // A caught failure counts as not deleted, so the method returns false even if the
                // cache delete succeeds.
                persistentDeleted = false;
            }

            // The non-short-circuit & makes the cache delete run even when persistentDeleted is
            // false. The result is true only if both deletes returned true.
            return persistentDeleted & m_cacheStorage.DeleteFile(fileName);
        }

        /// <inheritdoc/>
        public (IFileWriter fileWriter, StorageTier tier) OpenWrite(string fileName, bool noOverwrite = true, StorageTier creationTier = StorageTier.Persistent)
        {
            // With noOverwrite, the writer opens in whichever tier already holds the file.
            // Otherwise it opens in creationTier, and the copy in the other tier is removed
            // afterwards.
            fileName.ThrowIfNullOrWhiteSpace(nameof(fileName));

            // determine which tier, if any, the file should be opened from
            var tierToWrite = noOverwrite ? VerifyTier(fileName, creationTier)
                                          : creationTier;
            // The writer is opened before the purge, so a failure to open leaves the older copy in
            // place.
            var fileWriter = GetStorage(tierToWrite).OpenWrite(fileName, noOverwrite);

            // as what we want write wants to be the most recent version of the file,
            // purge all existing older copies
            if (!noOverwrite)
                PurgeFileFromOther(fileName, tierToWrite);

            // Callers get the tier actually opened, which may not be creationTier when noOverwrite
            // is true.
            return (fileWriter, tierToWrite);
        }

        /// <inheritdoc/>
        public void CopyFile(string sourceFileName, string destinationFileName, bool overwrite, StorageTier creationTier = StorageTier.Persistent)
        {
            // Only the source name is checked here. The destination is checked in
            // CopyFileFromPath.
            sourceFileName.ThrowIfNullOrWhiteSpace(nameof(sourceFileName));

            // get the source path, allowing searching of all tiers
            var sourcePath = GetFilePath(sourceFileName, false).path;

            // determine whether the file was located at all
            if (!m_files.Exists(sourcePath))
                throw new ArgumentException($"File with name {sourceFileName} does not exist.");

            // perform the remainder of the copy from the located path
            CopyFileFromPath(sourcePath, destinationFileName, overwrite, creationTier);
        }

        /// <inheritdoc/>
        public void CopyFileFromPath(string sourcePath, string destinationFileName, bool overwrite, StorageTier creationTier = StorageTier.Persistent)
        {
            // Both arguments are checked before either tier is consulted.
            sourcePath.ThrowIfNullOrWhiteSpace(nameof(sourcePath));
            // The destination is a name within a tier, not a full path like sourcePath.
            destinationFileName.ThrowIfNullOrWhiteSpace(nameof(destinationFileName));

            // verify whether the destination already exists in the other tier
            // for the purpose of clearing it once it is overwritten via this copy
            bool fileExists = false;
            // Only the other tier is checked here. A clash within creationTier is handled by the
            // backing storage's overwrite flag.
            if (Exists(destinationFileName, Other(creationTier)))
            {
                // Without overwrite, a copy in the other tier blocks the operation, as it would
                // within the same tier.
                if (!overwrite)
                    throw new IOException($"File with name {destinationFileName} already exists.");
                // The purge is recorded rather than done now, so the old copy survives if the copy
                // below throws.
                fileExists = true;
            }

            // copy the file then purge the original file location
            GetStorage(creationTier).CopyFileFromPath(sourcePath, destinationFileName, overwrite);
            // The older copy is removed only after the new one exists, so the file name is never
            // absent from both tiers.
            if (fileExists)
                PurgeFileFromOther(destinationFileName, creationTier);
        }

        /// <inheritdoc/>
        public void MoveFile(string sourceFileName, string destinationFileName, StorageTier creationTier = StorageTier.Persistent)
        {
            // Only the source is checked here. The destination is checked in MoveFileFromPath.
            sourceFileName.ThrowIfNullOrWhiteSpace(nameof(sourceFileName));

            // get the source path, allowing searching of all tiers
            var sourcePath = GetFilePath(sourceFileName, false).path;

            // determine whether the file exists at all
            if (!m_files.Exists(sourcePath))
                throw new ArgumentException($"File with name {sourceFileName} does not exist.");

            // perform the remainder of the move from the located path
            MoveFileFromPath(sourcePath, destinationFileName, creationTier);
        }

        /// <inheritdoc/>
        public void MoveFileFromPath(string sourcePath, string destinationFileName, StorageTier creationTier = StorageTier.Persistent)
        {
            // Unlike CopyFileFromPath, there is no overwrite option, so any copy in the other tier
            // is an error.
            sourcePath.ThrowIfNullOrWhiteSpace(nameof(sourcePath));
            // The destination is a name within a tier.
            destinationFileName.ThrowIfNullOrWhiteSpace(nameof(destinationFileName));

            // verify the destination does not already exist in the other tier
            if (Exists(destinationFileName, Other(creationTier)))
                throw new IOException($"File with name {destinationFileName} already exists.");

            // move the file
            GetStorage(creationTier).MoveFileFromPath(sourcePath, destinationFileName);
        }

        /// <inheritdoc/>
        public bool ChangeTier(string fileName, StorageTier tier)
        {
            // test if the file is already where we want it - short circuit if it is,
            // since we don't need to do anything - although it exists already only if it
            // is in the storage of <paramref name="tier"/>; if it exists in the other,
            // we require to move it
            if (Exists(fileName, tier))
                return true;

            // find the file and move it - it must exist in the other tier
            // at this point
            try
            {
                // GetFilePath is called with false so that no directories are created in the
                // source tier.
                var sourcePath = GetStorage(Other(tier)).GetFilePath(fileName, false);
                // The file keeps the same name and only changes tier. A missing source surfaces as
                // one of the exceptions caught below.
                GetStorage(tier).MoveFileFromPath(sourcePath, fileName);
                // True means the file now lives in the requested tier, whether it was moved or was
                // already there.
                return true;
            }
            catch (Exception exc) when (exc is UnauthorizedAccessException ||
                                        exc is IOException ||
                                        exc is NotSupportedException ||
                                        exc is ArgumentException)
            {
                // Failure is reported as false, and the file stays wherever it was.
                return false;
            }
        }

        /// <inheritdoc/>
        public (string path, StorageTier tier) GetFilePath(string fileName, bool createDirectoryPath = false)
        {
            // verify which tier is likely to be the source of the data
            // and get the path from that tier
            var tier = VerifyTier(fileName, StorageTier.Persistent);
            // Absent files resolve to a persistent path, because VerifyTier falls back to the
            // default tier.
            return (GetStorage(tier).GetFilePath(fileName, createDirectoryPath), tier);
        }

        /// <inheritdoc/>
        public void DeleteDirectory(string path, bool recursive)
        {
            // Blank paths throw before either tier is touched.
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            // Each tier is deleted only where the directory exists, so a path present in just one
            // tier does not throw from the other.
            if (m_persistentStorage.DirectoryExists(path))
                m_persistentStorage.DeleteDirectory(path, recursive);
            // The cache is handled independently, so a persistent-only directory still succeeds.
            if (m_cacheStorage.DirectoryExists(path))
                m_cacheStorage.DeleteDirectory(path, recursive);
        }

        /// <inheritdoc/>
        public bool DirectoryExists(string path)
        {
            // Blank paths throw instead of returning false.
            path.ThrowIfNullOrWhiteSpace(nameof(path));

            // True if either tier holds the directory.
            return m_persistentStorage.DirectoryExists(path) ||
                   m_cacheStorage.DirectoryExists(path);
        }

        /// <inheritdoc/>
        public IEnumerable<string> EnumerateFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly, StorageTier tier = StorageTier.Persistent)
            => GetStorage(tier).EnumerateFiles(searchPattern, searchOption);

        /// <inheritdoc/>
        public void UpdateCacheGroup(string directoryPath, bool isCacheGroup)
        {
            // cache groups may only point to directories in the cache tier
            var cacheStorage = GetStorage(StorageTier.Cache);

            // in the event the cache group is being added, ensure the cache group directory
            // exists
            if (isCacheGroup && !cacheStorage.DirectoryExists(directoryPath))
                cacheStorage.CreateDirectory(directoryPath);

            // The flag is recorded even when removing a group. The directory is created only when
            // adding one.
            m_cacheGroupManager.Value.SetCacheGroup(directoryPath, isCacheGroup);
        }

        /// <inheritdoc/>
        public bool IsCacheGroup(string directoryPath)
            => m_cacheGroupManager.Value.IsCacheGroup(GetStorage(StorageTier.Cache).GetFilePath(directoryPath, false));

        /// <summary>
        /// Determines which <see cref="StorageTier"/> instance is not <paramref name="tier"/>.
        /// </summary>
        private static StorageTier Other(StorageTier tier)
            => tier switch
            {
                StorageTier.Persistent => StorageTier.Cache,
                _ => StorageTier.Persistent
            };

        /// <summary>
        /// Any tier value other than Persistent maps to the cache storage.
        /// </summary>
        private ILocalStorage GetStorage(StorageTier tier)
            => tier switch
            {
                StorageTier.Persistent => m_persistentStorage,
                _ => m_cacheStorage
            };

        /// <summary>
        /// Checks a single tier only. The public Exists overload searches both tiers.
        /// </summary>
        private bool Exists(string fileName, StorageTier tier)
            => GetStorage(tier)
                .Exists(fileName);

        /// <summary>
        /// Tries persistent storage, then cache. Cancellation always propagates. The listed I/O and
        /// argument exceptions from the persistent attempt fall through to the cache. Any exception
        /// from the cache attempt propagates.
        /// </summary>
        private async Task<(T result, StorageTier tier)> ForEachUntilSuccessAsync<T>(Func<ILocalStorage, Task<T>> work, Predicate<T> isFailed)
        {
            // attempt #1
            T result;
            bool success;
            try
            {
                // The first attempt always targets persistent storage, so a file found there wins
                // over a cache copy.
                result = await work(m_persistentStorage).ConfigureAwait(false);
                success = true;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it does not turn into a silent fallback to the
                // cache.
                throw;
            }
            catch (Exception exc) when (exc is UnauthorizedAccessException ||
                                        exc is IOException ||
                                        exc is NotSupportedException ||
                                        exc is ArgumentException)
            {
                // The result is a default placeholder. It is never returned because success is
                // false.
                result = default;
                success = false;
            }

            // A null result counts as failed, so a missing persistent file falls through to the
            // cache.
            if (success && !isFailed(result))
                return (result, StorageTier.Persistent);

            // attempt #2
            return (await work(m_cacheStorage).ConfigureAwait(false), StorageTier.Cache);
        }

        /// <summary>
        /// Returns the tier that already holds the file if it is the other one, and otherwise the
        /// default tier. For example, with default Persistent and the file only in Cache, this
        /// returns Cache.
        /// </summary>
        private StorageTier VerifyTier(string fileName, StorageTier defaultTier)
        {
            // verify whether the creation tier should be on the default tier
            // or if the file should be created on the other tier if it already
            // exists there - if so, prevent a file from being edited in more than one version
            // across storages
            var otherTier = Other(defaultTier);
            // A file in neither tier, or in both, resolves to defaultTier.
            if (!Exists(fileName, otherTier))
                otherTier = defaultTier;
            // The variable is reused to hold the chosen tier, not necessarily the other one.
            return otherTier;
        }

        /// <summary>
        /// Removes the file from the tier opposite the given one.
        /// </summary>
        private void PurgeFileFromOther(string fileName, StorageTier tier)
        {
            // Only access-denied failures are swallowed. Other exceptions reach the caller after
            // the new copy already exists.
            try
            {
                GetStorage(Other(tier))
                    .DeleteFile(fileName);
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
