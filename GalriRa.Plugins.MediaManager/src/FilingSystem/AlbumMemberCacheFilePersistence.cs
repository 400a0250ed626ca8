/*
 * Saves the identifier-to-members map as JSON through a file source and reads it back. Persist
 * overwrites the whole file using the default Json.NET serializer. Load deserializes into lists of
 * the concrete member type T and then widens them to IAlbumMember, because Json.NET cannot build
 * instances of an interface by itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalriRa.Plugins.MediaManager.Interfaces;
using Newtonsoft.Json;
using Qualefen.Logging;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    /// <summary>
    /// Keeps the cache's groups as JSON in a file; members are read back as <typeparamref name="T"/>.
    /// </summary>
    public class AlbumMemberCacheFilePersistence<T> : IAlbumMemberCachePersistence where T : IAlbumMember
    {
        private readonly IFileSource m_fileSource;
        private readonly ILogger m_logger;

        public AlbumMemberCacheFilePersistence(IFileSource fileSource, ILogger logger)
        {
            m_fileSource = fileSource ?? throw new ArgumentNullException(nameof(fileSource));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void Persist(IReadOnlyDictionary<string, List<IAlbumMember>> memberCache)
        {
            // FileMode.Create truncates an existing file, so each call replaces the earlier cache
            // entirely.
            using var writer = new StreamWriter(m_fileSource.GetStream(FileMode.Create, FileAccess.Write));
            JsonSerializer.CreateDefault().Serialize(writer, memberCache);
        }

        /// <summary>
        /// Null when there is no cache file or it cannot be read back.
        /// </summary>
        public IReadOnlyDictionary<string, List<IAlbumMember>> Load()
        {
            if (!m_fileSource.Exists())
            {
                return null;
            }

            // Only JSON errors are logged and treated as no cache; errors from opening or reading
            // the stream propagate to the caller.
            try
            {
                using var reader = new StreamReader(m_fileSource.GetStream(FileMode.Open, FileAccess.Read));
                // A file holding the JSON literal null deserializes to null, which the
                // null-conditional below returns as null.
                var members = (Dictionary<string, List<T>>)JsonSerializer.CreateDefault().Deserialize(reader, typeof(Dictionary<string, List<T>>));
                return members?.ToDictionary(pair => pair.Key, pair => pair.Value.Cast<IAlbumMember>().ToList());
            }
            catch (JsonException error)
            {
                m_logger.LogException(error);
                return null;
            }
        }
    }
}
