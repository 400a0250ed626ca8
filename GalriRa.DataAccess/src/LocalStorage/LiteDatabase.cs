/*
 * Adapts LiteDB's database to the program's ILiteDatabase. It opens the file from a connection
 * string, hands out collections wrapped in LiteCollection, and forwards rebuild and disposal to
 * LiteDB.
 */
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage;

[ExcludeFromCodeCoverage]
public class LiteDatabase : ILiteDatabase
{
    private readonly LiteDB.LiteDatabase m_database;

    private bool m_isDisposed;

    public LiteDatabase(ConnectionString connectionString)
    {
        if (connectionString == null)
            throw new ArgumentNullException(nameof(connectionString));
        m_database = new LiteDB.LiteDatabase(connectionString);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The underlying database is disposed only on the first call with disposing true, and later
    /// calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!m_isDisposed && disposing)
        {
            m_isDisposed = true;
            m_database.Dispose();
        }
    }

    public ILiteCollection<TInternalDocument> GetCollection<TInternalDocument>()
    {
        return new LiteCollection<TInternalDocument>(m_database.GetCollection<TInternalDocument>());
    }

    public ILiteCollection<TInternalDocument> GetCollection<TInternalDocument>(string name)
    {
        return new LiteCollection<TInternalDocument>(m_database.GetCollection<TInternalDocument>(name));
    }

    public IEnumerable<string> CollectionNames => m_database.GetCollectionNames();
    /// <summary>
    /// The password in RebuildOptions is applied to the rebuilt file, and LiteDbEncryptionMigration
    /// relies on this to change the file's encryption.
    /// </summary>
    public void Rebuild(string? password)
    {
        m_database.Rebuild(new LiteDB.Engine.RebuildOptions { Password = password });
    }
}
