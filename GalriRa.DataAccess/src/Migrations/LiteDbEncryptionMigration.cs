/*
 * Changes the LiteDB file's encryption. It opens the file with the old password, using the same
 * configuration and factory type as LiteDBContext, and then rebuilds it with the new password. The
 * owned database is disposed when the method ends.
 */
using Autofac.Features.OwnedInstances;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.LocalStorage;
using Qualefen.Data;
using ConnectionString = LiteDB.ConnectionString;

namespace GalriRa.DataAccess.Migrations;

[ExcludeFromCodeCoverage]
public class LiteDbEncryptionMigration : IMigrationActivity
{
    private readonly string? m_oldPassword;
    private readonly string? m_newPassword;
    private readonly Func<ConnectionString, Owned<ILiteDatabase>> m_liteDatabaseFactory;
    private readonly ILiteDbConfiguration m_configuration;

    public LiteDbEncryptionMigration(ILiteDbConfiguration configuration, Func<ConnectionString, Owned<ILiteDatabase>> liteDatabaseFactory, string? oldPassword = null, string? newPassword = null)
    {
        m_liteDatabaseFactory = liteDatabaseFactory.ThrowIfNull(nameof(liteDatabaseFactory));
        m_configuration = configuration.ThrowIfNull(nameof(configuration));

        m_oldPassword = oldPassword;
        m_newPassword = newPassword;
    }

    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        var connectionString = m_configuration.ToConnectionString(m_oldPassword);
        // The file has to be opened with the current password before it can be rebuilt. The using
        // statement disposes the owned instance after the rebuild, which closes the file.
        using var database = m_liteDatabaseFactory.Invoke(connectionString);
        database.Value.Rebuild(m_newPassword);

        // Returns true once Rebuild has returned.
        return Task.FromResult(true);
    }
}
