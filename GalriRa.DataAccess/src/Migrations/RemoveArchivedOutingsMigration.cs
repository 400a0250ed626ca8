/*
 * Deletes every archived outing from the local outing repository without logging an operation for
 * it. It returns true only if each archived outing found was deleted. Cancellation is checked
 * before each delete and is not caught. Any other exception is logged and turned into false.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

namespace GalriRa.DataAccess.Migrations;

public class RemoveArchivedOutingsMigration : IMigrationActivity
{
    private readonly ILocalRepository<IOuting, Outing> m_localOutingRepository;
    private readonly ILogger m_logger;

    /// <summary>
    /// Creates a new instance of the <see cref="RemoveArchivedOutingsMigration"/>.
    /// </summary>
    /// <param name="localOutingRepository">Outing local repository.</param>
    /// <param name="logger">Logger to use.</param>
    public RemoveArchivedOutingsMigration(ILocalRepository<IOuting, Outing> localOutingRepository, ILogger logger)
    {
        m_localOutingRepository = localOutingRepository.ThrowIfNull(nameof(localOutingRepository));
        m_logger = logger.ThrowIfNull(nameof(logger));
    }

    /// <inheritdoc />
    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        m_logger.Log(LogSeverity.Information, "Removing all archived outings from local repository");
        try
        {
            // The query is deferred, so Count() and the foreach each enumerate the repository
            // separately.
            var outings = m_localOutingRepository.GetAll().Where(o => o.Archived);
            var outingCount = outings.Count();
            var deleteCount = 0;
            foreach (var outing in outings)
            {
                if (outing.Archived)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // A false return from Delete counts as not deleted. Example: with 5 archived
                    // outings and 4 deletions, the log reads "Removed 4/5" and the method returns
                    // false.
                    deleteCount += m_localOutingRepository.Delete(outing, logOperation: false) ? 1 : 0;
                }
            }

            m_logger.Log(LogSeverity.Information, $"Removed {deleteCount}/{outingCount} archived outings.");
            return Task.FromResult(deleteCount == outingCount);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            // OperationCanceledException is excluded by the filter and propagates. The method
            // isn't async, so it is thrown from the call itself rather than through the task.
            m_logger.Log(LogSeverity.Error, "Unable to remove deleted outings from local repository.");
            m_logger.LogException(e);
            return Task.FromResult(false);
        }
    }
}
