/*
 * Reports the MAUI app data and cache directory paths, read from FileSystem.Current on every
 * access.
 */
using GalriRa.DataAccess;

using Microsoft.Maui.Storage;

namespace GalriRa.Apex.Core.Providers;
[ExcludeFromCodeCoverage]
public class DeviceStorageProvider : IDeviceStorageProvider
{
    public string AppDataDirectory => FileSystem.Current.AppDataDirectory;

    public string CacheDirectory => FileSystem.Current.CacheDirectory;
}
