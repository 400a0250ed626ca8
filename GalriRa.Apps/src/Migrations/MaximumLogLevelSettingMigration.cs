/*
 * A migration step that sets the stored maximum log level setting to Error, whatever its current
 * value, and always reports success.
 */
namespace GalriRa.Apps.Migrations
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Qualefen.Data;
    using Qualefen.Logging;
    using Services;

    public class MaximumLogLevelSettingMigration: IMigrationActivity
    {
        public MaximumLogLevelSettingMigration(IAppSettingsService appSettingsService)
        {
            m_appSettingsService = appSettingsService ?? throw new ArgumentNullException(nameof(appSettingsService));
        }

        public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
        {
            // Looks up the setting by its key and enum type through the settings service. The
            // cancellation token is not consulted, and the work finishes synchronously.
            var defaultLogSeveritySetting = m_appSettingsService.GetEnum<LogSeverity>("MaximumLogLevel");
            defaultLogSeveritySetting.Value = LogSeverity.Error;
            return Task.FromResult(true);
        }

        private readonly IAppSettingsService m_appSettingsService;
    }
}
