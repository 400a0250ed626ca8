namespace GalriRa.Apex.Core.Migrations;

using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;

/// <summary>
/// Starting point for a migration activities that can run against a database
/// to make it current.
/// </summary>
[ExcludeFromCodeCoverage]
public class DummyMigration : IMigrationActivity
{
    private readonly ILogger m_logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DummyMigration"/> class.
    /// </summary>
    /// <param name="logger">The logger</param>
    public DummyMigration(ILogger logger)
    {
        // Fails at construction if no logger is given, so MigrateAsync never has to check for
        // null.
        m_logger = logger.ThrowIfNull(nameof(logger));
    }

    /// <inheritdoc />
    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        // Nothing is migrated here; the log entry only records that this activity ran.
        m_logger.Log(LogSeverity.Information, "DummyMigration triggered.");
        // Always reports success, so any caller treats the database as current once this returns.
        return Task.FromResult(true);
    }
}
