using System;

namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Compares the current version with the version recorded at the last launch.
    /// </summary>
    public interface IAppVersionService
    {
        Version Version { get; }

        /// <summary>
        /// Null on a clean install. IsCleanInstall is derived from this.
        /// </summary>
        Version VersionOnLastLaunch { get; }

        /// <summary>
        /// Returns true if this is the first app launch since the Version was increased.
        /// </summary>
        bool IsFirstLaunchOfCurrentVersion { get; }

        /// <summary>
        /// It is considred a clean install if the version on last launch is <see langword="null"/>.
        /// </summary>
        bool IsCleanInstall { get; }
    }
}
