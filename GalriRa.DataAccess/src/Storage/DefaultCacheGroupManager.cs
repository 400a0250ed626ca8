using System.Collections.Concurrent;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Keeps the cache groups in memory for the life of the process.
    /// </summary>
    public class DefaultCacheGroupManager : ICacheGroupManager
    {
        private readonly ConcurrentDictionary<string, bool> m_cacheGroups = new();

        public void SetCacheGroup(string path, bool isCacheGroup)
        {
            if (isCacheGroup)
                m_cacheGroups[path] = true;
            else
                m_cacheGroups.TryRemove(path, out _);
        }

        public bool IsCacheGroup(string path) => m_cacheGroups.ContainsKey(path);
    }
}
