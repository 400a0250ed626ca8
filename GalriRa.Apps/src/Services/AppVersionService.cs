/*
 * Compares the running assembly version with the version stored in the LastRunVersion setting,
 * recording at construction whether this is the first launch of this version or of the app at all,
 * and then stores the current version for the next launch.
 */
using GalriRa.Apps.Settings;
using Qualefen.Extensions;
using Qualefen.Infrastructure;
using System;

namespace GalriRa.Apps.Services
{
    public class AppVersionService : IAppVersionService
    {
        public AppVersionService(IAppSettingsService appSettingsService, IAssemblyInfoReader assemblyInfoReader)
        {
            _ = appSettingsService.ThrowIfNull(nameof(appSettingsService));
            Version = assemblyInfoReader.ThrowIfNull(nameof(assemblyInfoReader)).AssemblyVersion;

            var lastRunVersion = appSettingsService.GetString("LastRunVersion");
            // An empty or unparseable stored string makes TryParse return false and leaves
            // versionFromString null, which IsCleanInstall reports as a clean install.
            _ = Version.TryParse(lastRunVersion.Value, out var versionFromString);
            VersionOnLastLaunch = versionFromString;

            IsFirstLaunchOfCurrentVersion = Version != VersionOnLastLaunch;
            if (IsFirstLaunchOfCurrentVersion)
            {
                // When the current application version is not previously executed, update the setting to the current version.
                lastRunVersion.Value = Version.ToString();
            }
        }

        public Version Version { get; }

        public Version? VersionOnLastLaunch { get; }

        public bool IsFirstLaunchOfCurrentVersion { get; }

        public bool IsCleanInstall => VersionOnLastLaunch == null;
    }
}
