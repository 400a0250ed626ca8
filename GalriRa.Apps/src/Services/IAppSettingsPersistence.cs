/*
 * Typed read and write access to settings stored by tag, plus reset and boxed access for callers
 * that do not know the value's type.
 */
using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace GalriRa.Apps.Services
{
    public interface IAppSettingsPersistence
    {
        void SetBool(string settingTag, bool value);
        bool GetBool(string settingTag);
        void SetInt(string settingTag, int value);
        int GetInt(string settingTag);
        void SetDouble(string settingTag, double value);
        double GetDouble(string settingTag);
        void SetString(string settingTag, string value);
        string GetString(string settingTag);
        void SetUnitSchemeTag(string settingTag, UnitSchemeTag value);
        UnitSchemeTag GetUnitSchemeTag(string settingTag);
        /// <summary>
        /// The struct, Enum and IConvertible constraints together allow only enum types as T.
        /// </summary>
        void SetEnum<T>(string settingTag, T value) where T : struct, System.Enum, System.IConvertible;
        T GetEnum<T>(string settingTag) where T : struct, System.Enum, System.IConvertible;
        (object Old, object New) ResetToDefault(string settingTag);
        /// <summary>
        /// Returns the value boxed as object, for callers without a static type.
        /// </summary>
        object GetBoxedValue(string settingTag);
        IEnumerable<string> Experimental { get; }
    }
}
