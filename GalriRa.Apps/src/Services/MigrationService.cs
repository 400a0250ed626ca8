namespace GalriRa.Apps.Services
{
    using Qualefen.Extensions;
    using Qualefen.Data;
    using Qualefen.Logging;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public class MigrationService : IMigrationService
    {
        private readonly Lazy<ILogger> m_logger;
        private readonly IAppVersionService m_versionService;
        private readonly List<Func<IMigrationActivity>> m_migrations;

        private int m_migrated;

        public MigrationService(IAppVersionService versionService, Lazy<ILogger> logger)
        {
            m_versionService = versionService.ThrowIfNull(nameof(versionService));
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_migrations = new List<Func<IMigrationActivity>>();
        }

        public async Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
        {
            // Only the first call runs the migrations; a later call returns false if that first run
            // failed, and a later or concurrent call otherwise returns true at once, even while the
            // first run is still in progress.
            if (Interlocked.CompareExchange(ref m_migrated, 1, 0) != 0)
            {
                return m_migrated == 1;
            }

            var success = true;

            // Migrations run only on the first launch of a new version, so any other launch
            // returns true without running anything.
            if (m_versionService.IsFirstLaunchOfCurrentVersion)
            {
                m_logger.Value.LogEvent("Migrating", new Dictionary<string, string>
                {
                    { "Previous", m_versionService.VersionOnLastLaunch?.ToString() },
                    { "Current", m_versionService.Version.ToString() }
                });

                // Factories run in registration order and a failure, returned or thrown, does not
                // stop the rest; the overall result is false if any migration failed.
                foreach (var factory in m_migrations)
                {
                    var migration = factory();
                    bool result;
                    try
                    {
                        result = await migration.MigrateAsync(cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        m_logger.Value.LogException(e);
                        result = false;
                    }

                    if (!result)
                    {
                        m_logger.Value.Log(LogSeverity.Critical, $"{migration.GetType().Name} failed.");
                    }

                    success &= result;
                }
            }

            if (!success)
            {
                m_migrated = 2;
            }

            return success;
        }

        /// <summary>
        /// Registration is filtered now, not when migrating: a clean install keeps only migrations
        /// marked runOnCleanInstall, and an upgrade keeps those whose maximumPreviousVersion is
        /// null or at least the last launched version. With a maximum of 2.0, an upgrade from 1.5
        /// runs it and one from 2.1 does not.
        /// </summary>
        public void Register(Version maximumPreviousVersion, Func<IMigrationActivity> migrationFactory, bool runOnCleanInstall = false)
        {
            migrationFactory.ThrowIfNull(nameof(migrationFactory));

            if ((m_versionService.IsCleanInstall && runOnCleanInstall) ||
                (!m_versionService.IsCleanInstall && (maximumPreviousVersion is null || maximumPreviousVersion >= m_versionService.VersionOnLastLaunch)))
            {
                m_migrations.Add(migrationFactory);
            }
        }
    }
}
