/*
 * Builds the default LiteDB settings: the database file sits in the device's app data directory,
 * and upgrade and auto-rebuild are on. Every other option keeps its type default unless a subclass
 * overrides the virtual properties.
 */
using System.IO;
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage;

public class DefaultLiteDbConfiguration : ILiteDbConfiguration
{
    private const string s_liteDBFileName = @"lite.d";

    public DefaultLiteDbConfiguration(IDeviceStorageProvider deviceStorageProvider)
    {
        string appDataDir = deviceStorageProvider.ThrowIfNull(nameof(deviceStorageProvider)).AppDataDirectory;
        // The database file is always the fixed name inside the app data directory.
        FilePath = Path.Combine(appDataDir, s_liteDBFileName);
    }

    public virtual bool IsReadOnly { get; }

    public virtual bool UpgradeToLatest { get; } = true;

    public virtual bool AutoRebuild { get; } = true;

    public virtual ConnectionType ConnectionType { get; }

    public virtual string FilePath { get; }

    public virtual LiteDbDatabaseMode Mode { get; }

    public override string ToString()
    {
        // LiteDBContext logs this text when it connects.
        return $"{ConnectionType} connection to {FilePath} (RO={IsReadOnly}, Upgrade={UpgradeToLatest}, AutoRebuild={AutoRebuild}, Mode={Mode})";
    }
}
