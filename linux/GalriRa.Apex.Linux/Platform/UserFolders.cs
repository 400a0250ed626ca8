// Stand-in for MAUI's FileSystem (AppDataDirectory, CacheDirectory) and the platform's storage
// provider, which throw on plain net10.0: the XDG data and cache folders of the user
// ($XDG_DATA_HOME or ~/.local/share, $XDG_CACHE_HOME or ~/.cache), one folder for the app in each.
using GalriRa.DataAccess;

namespace GalriRa.Apex.Linux.Platform;

public class UserFolders : IDeviceStorageProvider
{
    private const string s_appFolder = "GalriRa.Apex";

    public string AppDataDirectory { get; } = Create("XDG_DATA_HOME", ".local/share");

    public string CacheDirectory { get; } = Create("XDG_CACHE_HOME", ".cache");

    private static string Create(string variable, string homeRelative)
    {
        var root = Environment.GetEnvironmentVariable(variable);
        if (string.IsNullOrEmpty(root))
            root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), homeRelative);
        return Directory.CreateDirectory(Path.Combine(root, s_appFolder)).FullName;
    }
}
