/*
 * Turns a LiteDB configuration into a LiteDB ConnectionString, copying its rebuild, connection,
 * read-only and upgrade settings along with an optional password.
 */
namespace GalriRa.DataAccess.Extensions
{
    using GalriRa.DataAccess.LocalStorage;
    using Qualefen.Exceptions;
    using Qualefen.Extensions;
    using LiteDB;

    public static class LiteDbConfigurationExtensions
    {
        public static ConnectionString ToConnectionString(this ILiteDbConfiguration configuration, string password = null)
        {
            configuration.ThrowIfNull(nameof(configuration));

            // Only Persisted uses the configured file path. InMemory and Temporary map to LiteDB's
            // special names for memory and temporary-file storage, and any other enum value throws
            // UnexpectedEnumValueException.
            var filePath = configuration.Mode switch
            {
                LiteDbDatabaseMode.Persisted => configuration.FilePath,
                LiteDbDatabaseMode.InMemory => ":memory:",
                LiteDbDatabaseMode.Temporary => ":temp:",
                _ => throw new UnexpectedEnumValueException(nameof(configuration.Mode), (int)configuration.Mode, typeof(LiteDbDatabaseMode)),
            };

            return new ConnectionString
            {
                Filename = filePath,
                AutoRebuild = configuration.AutoRebuild,
                Connection = configuration.ConnectionType,
                ReadOnly = configuration.IsReadOnly,
                Upgrade = configuration.UpgradeToLatest,
                Password = password,
            };
        }
    }
}
