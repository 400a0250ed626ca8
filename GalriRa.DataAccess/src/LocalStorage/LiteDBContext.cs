/*
 * Opens the LiteDB database for a context. It turns the configuration and optional password into a
 * connection string, sets global BSON mapping rules, logs the target, and then asks the injected
 * factory for an owned database. The context disposes that database once, and callers reach it
 * through Instance.
 */
using Autofac.Features.OwnedInstances;
using GalriRa.DataAccess.Extensions;
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage;

public class LiteDBContext : ILiteDBContext
{
    private bool m_isDisposed;
    private readonly Owned<ILiteDatabase> m_liteDatabase;

    public LiteDBContext(
        ILiteDbConfiguration configuration,
        Func<ConnectionString, Owned<ILiteDatabase>> liteDatabaseFactory,
        ILogger logger,
        string? password = null)
    {
        liteDatabaseFactory.ThrowIfNull(nameof(liteDatabaseFactory));

        var connectionString = configuration
            .ThrowIfNull(nameof(configuration))
            .ToConnectionString(password);

        // These settings go on the global mapper, so they apply to every mapping in the process
        // and are set before the database opens. Turning off EmptyStringToNull keeps the empty
        // string written for an unset tag stored as an empty string instead of being turned into
        // null.
        BsonMapper.Global.EmptyStringToNull = false;
        // Type tags are stored as their string. An unset tag (older records) is stored as an empty
        // string, as LiteDB cannot set a struct from null, and reads back as unset.
        BsonMapper.Global.RegisterType<OutingPropertyTypeTag>(
            tag => tag == default ? string.Empty : tag.Value,
            bson => string.IsNullOrEmpty(bson.AsString) ? default : new OutingPropertyTypeTag(bson.AsString));
        logger.ThrowIfNull(nameof(logger)).Log(LogSeverity.Debug, $"LiteDB connecting: {configuration}");
        // Owned ties the database's lifetime to this context, so disposing the context releases
        // it.
        m_liteDatabase = liteDatabaseFactory.Invoke(connectionString);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag makes repeated Dispose calls do nothing, and a call with disposing false releases
    /// nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
                m_liteDatabase.Dispose();
            }
        }
    }

    public ILiteDatabase Instance => m_liteDatabase.Value;
}
