namespace GalriRa.DataAccess
{
    /// <summary>
    /// Provides the storage directories of the device.
    /// </summary>
    public interface IDeviceStorageProvider
    {
        /// <summary>
        /// Gets the application data directory.
        /// </summary>
        string AppDataDirectory { get; }

        /// <summary>
        /// Gets the cache directory.
        /// </summary>
        string CacheDirectory { get; }
    }
}
