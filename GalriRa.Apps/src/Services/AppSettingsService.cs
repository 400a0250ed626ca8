/*
 * Builds an in-memory table of setting objects by reflecting over the public static fields of
 * AppSettings at construction. Each string constant marked with AppSettingAttribute becomes a
 * setting, created by the factory for the attribute's value type and keyed by the constant's
 * value. The analysis unit scheme tag is held apart in UnitSchemeTag. Derived classes can populate
 * further types and claim individual settings through the virtual AddField hook, and lookups go
 * through Get, which checks the setting's generic type.
 */
using GalriRa.Apps.Settings;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GalriRa.Apps.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        private readonly IAppSettingsPersistence m_appSettingsPersistence;
        private readonly IAppSettingFactory m_appSettingFactory;

        public AppSettingsService([ValidatedNotNull] IAppSettingsPersistence appSettingsPersistence, [ValidatedNotNull] IAppSettingFactory appSettingFactory)
        {
            m_appSettingsPersistence = appSettingsPersistence.ThrowIfNull(nameof(appSettingsPersistence));
            m_appSettingFactory = appSettingFactory.ThrowIfNull(nameof(appSettingFactory));

            Settings = new Dictionary<string, IAppSetting>();
            PopulateSettings(typeof(AppSettings));
        }

        public IAppSetting<T> Get<T>(string settingTag)
        {
            // A missing tag and a tag of another type end in the same ArgumentException:
            // TryGetValue leaves setting null, and the as cast then yields null.
            Settings.TryGetValue(settingTag, out IAppSetting? setting);
            var settingT = setting as IAppSetting<T>;
            return settingT ?? throw new ArgumentException($"Setting {settingTag} cannot be got as a {typeof(T)}.", nameof(settingTag));
        }

        public IAppSetting<bool> GetBool(string settingTag) => Get<bool>(settingTag);

        public IAppSetting<string> GetString(string settingTag) => Get<string>(settingTag);

        public IAppSetting<T> GetEnum<T>(string settingTag) where T : struct, Enum, IConvertible => Get<T>(settingTag);

        /// <summary>
        /// Assigned only while populating, when a constant equals "AnalysisUnitSchemeTag"; that tag
        /// is not stored in Settings, so Get cannot reach it.
        /// </summary>
        public IAppSetting<UnitSchemeTag> UnitSchemeTag { get; private set; }

        public IEnumerable<string> Experimental => m_appSettingsPersistence.Experimental;

        /// <summary>
        /// Keyed by constant value, not field name, so a later field with the same value replaces
        /// the earlier entry.
        /// </summary>
        protected IDictionary<string, IAppSetting> Settings { get; }

        protected void PopulateSettings(Type type)
        {
            type.ThrowIfNull(nameof(type));

            // Only public static fields are examined; derived classes can call this again for
            // other types, adding to the same dictionary.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fields)
            {
                AddField(field);
            }
        }

        /// <summary>
        /// Returning true tells the private AddField that a derived class has taken the setting,
        /// which then stays out of Settings and UnitSchemeTag.
        /// </summary>
        protected virtual bool AddField(Type appSettingType, string appSettingTag, IAppSetting setting) => false;

        private void AddField(FieldInfo field)
        {
            // IsLiteral without IsInitOnly selects const fields only, excluding static readonly
            // ones, which matters because GetRawConstantValue works only on literals.
            if (field.FieldType == typeof(string) && field.IsLiteral && !field.IsInitOnly)
            {
                var appSettingAttribute = field.GetCustomAttribute<AppSettingAttribute>();

                if (field.GetRawConstantValue() is string appSettingTag && appSettingAttribute != null && !string.IsNullOrEmpty(appSettingTag))
                {
                    var appSettingType = appSettingAttribute.SettingValueType;

                    if (appSettingType != null)
                    {
                        // The setting is created before the hook runs, so the factory is called
                        // even for settings a derived class claims.
                        var setting = m_appSettingFactory.Create(appSettingType, appSettingTag);
                        var addedExternally = AddField(appSettingType, appSettingTag, setting);
                        if (addedExternally) { return; }

                        if (appSettingTag == "AnalysisUnitSchemeTag")
                        {
                            // A direct cast, so a factory result that is not an
                            // IAppSetting<UnitSchemeTag> throws InvalidCastException during
                            // construction.
                            UnitSchemeTag = (IAppSetting<UnitSchemeTag>)setting;
                        }
                        else
                        {
                            Settings[appSettingTag] = setting;
                        }
                    }
                }
            }
        }
    }
}
