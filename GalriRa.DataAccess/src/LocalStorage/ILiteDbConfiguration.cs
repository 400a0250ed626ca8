using LiteDB;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Defines the contract for a LiteDB configuration.
    /// </summary>
    public interface ILiteDbConfiguration
    {
        /// <summary>
        /// Whether or not the database should be upgraded to the latest version.
        /// </summary>
        bool UpgradeToLatest { get; }

        /// <summary>
        /// Whether or not the database is in read-only mode.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Whether or not the database should be rebuilt when an error has occurred.
        /// </summary>
        bool AutoRebuild { get; }

        /// <summary>
        /// The type of connection the client has to the database.
        /// </summary>
        ConnectionType ConnectionType { get; }

        /// <summary>
        /// The absolute file path of the LiteDB file.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// The mode to use in regards to the database's storage medium.
        /// </summary>
        LiteDbDatabaseMode Mode { get; }
    }

    /// <summary>
    /// Defines the mode with which the database should operate.
    /// </summary>
    public enum LiteDbDatabaseMode
    {
        /// <summary>
        /// The database should be physically persisted.
        /// </summary>
        Persisted,

        /// <summary>
        /// The database should be physical but deleted after the connection is disposed.
        /// </summary>
        Temporary,

        /// <summary>
        /// The database should be volatile and will be destructed upon connection disposal.
        /// </summary>
        InMemory
    }
}
