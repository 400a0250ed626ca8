namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for a manager that manages the assocation
    /// of a path and a cache group status.
    /// </summary>
    public interface ICacheGroupManager
    {
        /// <summary>
        /// Associates a given cache path with a cache group status.
        /// </summary>
        /// <param name="path">The cache path to set the group status for.</param>
        /// <param name="isCacheGroup">Whether or not the path belongs to a cache group.</param>
        void SetCacheGroup(string path, bool isCacheGroup);

        /// <summary>
        /// Returns a value indicating whether or not a given path is a cache group.
        /// </summary>
        /// <param name="path">The path to check for being in a cache group.</param>
        bool IsCacheGroup(string path);
    }
}
