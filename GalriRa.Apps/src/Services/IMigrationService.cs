/*
 * Collects migration activities through Register and runs them through MigrateAsync, which yields
 * a bool result; runOnCleanInstall defaults to false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Logging;

namespace GalriRa.Apps.Services
{
    public interface IMigrationService
    {
        Task<bool> MigrateAsync(CancellationToken cancellationToken = default);

        void Register(Version maximumPreviousVersion, Func<IMigrationActivity> migrationFactory, bool runOnCleanInstall = false);
    }
}
