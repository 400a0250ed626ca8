/*
 * LiteDB configuration that keeps the inherited defaults but switches to Shared connections, so
 * each operation opens and closes the database file.
 */
using LiteDB;
using GalriRa.DataAccess;
using GalriRa.DataAccess.LocalStorage;

namespace GalriRa.Apex.Core.Database
{
    public class DatabaseConfiguration(IDeviceStorageProvider deviceStorageProvider) : DefaultLiteDbConfiguration(deviceStorageProvider)
    {
        public override ConnectionType ConnectionType { get; } = ConnectionType.Shared;
    }
}
