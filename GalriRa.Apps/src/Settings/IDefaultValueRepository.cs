using GalriRa.Tags.Schema;
using Qualefen.Logging;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Provides access to application settings default values
    /// </summary>
    public interface IDefaultValueRepository
    {
        /// <summary>
        /// Get the default value for the setting represented by <paramref name="settingTag"/>
        /// </summary>
        /// <param name="settingTag"></param>
        string GetDefaultStringValueFor(string settingTag);

        /// <summary>
        /// Get the default int value for the setting represented by <paramref name="settingTag"/>
        /// </summary>
        /// <param name="settingTag"></param>
        int GetDefaultIntValueFor(string settingTag);

        /// <summary>
        /// Returns the default unit scheme, which a region-aware implementation may choose between
        /// metric and imperial.
        /// </summary>
        UnitSchemeTag GetDefaultValueForUnitSchemeTag();
    }
}
