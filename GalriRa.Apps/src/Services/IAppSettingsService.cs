/*
 * Hands out IAppSetting objects by tag; the analysis updaters read their Value and subscribe to
 * their ValueChanged to follow changes.
 */
using System.Collections.Generic;
using GalriRa.Apps.Settings;
using GalriRa.Tags.Schema;

namespace GalriRa.Apps.Services
{
    public interface IAppSettingsService
    {
        IAppSetting<T> Get<T>(string settingTag);

        IAppSetting<bool> GetBool(string settingTag);

        IAppSetting<string> GetString(string settingTag);

        IAppSetting<T> GetEnum<T>(string settingTag) where T : struct, System.Enum, System.IConvertible;

        IAppSetting<UnitSchemeTag> UnitSchemeTag { get; }

        IEnumerable<string> Experimental { get; }
    }
}
