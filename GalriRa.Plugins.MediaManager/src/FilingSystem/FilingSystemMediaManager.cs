/*
 * Base media manager that keeps each album as a directory. Subclasses decide how a title maps to a
 * directory path and how an album name resolves to a path and a title. Creating an album checks
 * the title, refuses a directory that already exists, creates the directory and builds the album
 * through the injected factory. A lookup by title yields zero or one album. Member caches are
 * built on file persistence that stores FilingSystemAlbumMember entries, and they get the shared
 * task runner. Deleting a member removes its local file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalriRa.Plugins.MediaManager.Interfaces;
using Qualefen.IO;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    public abstract class FilingSystemMediaManager : IMediaManager
    {
        private readonly AlbumFactory m_albumFactory;
        private readonly IFiles m_files;
        private readonly ILogger m_logger;
        private readonly ITaskRunner m_taskRunner;

        /// <summary>
        /// Returns null when the title has no valid path; every caller here checks for null.
        /// </summary>
        protected abstract string TryGetAlbumPath(string albumTitle);
        /// <summary>
        /// A null albumPath in the result means the name did not resolve.
        /// </summary>
        protected abstract (string albumPath, string albumTitle) TryGetAlbumDetails(string albumPath);

        protected FilingSystemMediaManager(AlbumFactory albumFactory, IFiles files, ILogger logger, ITaskRunner taskRunner)
        {
            m_albumFactory = albumFactory ?? throw new ArgumentNullException(nameof(albumFactory));
            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));
        }

        public Task<IAlbum> CreateAlbumAsync(string albumTitle)
        {
            var albumPath = TryGetAlbumPath(albumTitle);
            // An invalid title throws synchronously, before any task is returned.
            if (albumPath == null)
            {
                throw new ArgumentException($"Album title {albumTitle} is not valid.");
            }

            // Any existing directory at the path counts as a clash, whether or not it was made
            // through this manager.
            if (m_files.DirectoryExists(albumPath))
            {
                throw new IOException($"Album {albumTitle} already exists.");
            }

            // Creation is synchronous; the album is returned in an already completed task.
            CreateAlbumDirectory(albumPath);
            return Task.FromResult(CreateDirectoryAlbum(albumPath, albumTitle));
        }

        public IAlbum GetAlbum(string albumName)
        {
            var (albumPath, albumTitle) = TryGetAlbumDetails(albumName);
            // For a string, default is null, so this is the "not resolved" signal from
            // TryGetAlbumDetails.
            if (albumPath == default)
            {
                throw new FileNotFoundException($"Album name {albumName} is not valid.");
            }

            return CreateDirectoryAlbum(albumPath, albumTitle);
        }

        public IReadOnlyCollection<IAlbum> GetAlbumsByTitle(string albumTitle)
        {
            IAlbum album = null;
            var albumPath = TryGetAlbumPath(albumTitle);
            // An invalid title or a missing directory gives an empty array instead of an
            // exception, unlike GetAlbum.
            if (albumPath != null && m_files.DirectoryExists(albumPath))
            {
                album = CreateDirectoryAlbum(albumPath, albumTitle);
            }

            if (album != null)
            {

                return new[] { album };
            }

            return Array.Empty<IAlbum>();
        }

        public IAlbumMemberCache CreateAlbumMemberCache(IAlbum album, IAlbumMemberIdentifierResolver resolver, string filename)
        {
            // The cache file at filename is read and written as FilingSystemAlbumMember entries.
            IAlbumMemberCachePersistence persistence = new AlbumMemberCacheFilePersistence<FilingSystemAlbumMember>(new LocalFileSource(filename), m_logger);
            return new AlbumMemberCache(album, resolver, persistence, m_taskRunner);
        }

        public Task DeleteAlbumMemberAsync(IAlbumMember member)
        {
            if (member is null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            // A null member throws at once. A member that no longer exists gives a faulted task
            // instead, so callers see that error only when they await.
            if (!member.Exists)
            {
                return Task.FromException(new InvalidOperationException("Album member does not exist"));
            }

            // LocalPath turns the member's file URI back into a path on disk.
            m_files.Delete(member.Uri.LocalPath);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Virtual, so subclasses can change how an album is built from its path and title.
        /// </summary>
        protected virtual IAlbum CreateDirectoryAlbum(string albumPath, string albumTitle)
        {
            return m_albumFactory(albumPath, albumTitle);
        }

        private void CreateAlbumDirectory(string path)
        {
            try
            {
                m_files.CreateDirectory(path);
            }
            catch (UnauthorizedAccessException error)
            {
                // Access errors are rethrown as IOException, the same type used for an existing
                // album, with the original error kept as the inner exception.
                throw new IOException($"Unable to access {path}.", error);
            }
        }
    }
}
