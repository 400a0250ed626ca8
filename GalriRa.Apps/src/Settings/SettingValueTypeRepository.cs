/*
 * Records, per setting tag, the value type and default value of each known setting, plus which
 * tags are experimental. Entries are added one by one or by scanning a type for annotated string
 * constants, whose values become the tags. A tag may be registered again only with the same type.
 * That replaces its default value and its experimental flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using GalriRa.Apps.Services;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Apps.Settings
{
    public class SettingValueTypeRepository : ISettingValueTypeRepository
    {
        private readonly IConcurrentEternalCache<string, (Type, object)> m_settingValueTypeCache;

        /// <summary>
        /// Kept in step with Register: a tag is added when registered as experimental and removed
        /// when registered again without the flag.
        /// </summary>
        private readonly HashSet<string> m_experimentalSettingTags;

        public SettingValueTypeRepository(Func<IConcurrentEternalCache<string, (Type, object)>> settingValueTypeCacheFactory)
        {
            if (settingValueTypeCacheFactory == null)
                throw new ArgumentNullException(nameof(settingValueTypeCacheFactory));

            m_settingValueTypeCache = settingValueTypeCacheFactory();
            m_experimentalSettingTags = new HashSet<string>();
        }

        public void Register(string settingTag, Type type, object defaultValue, bool isExperimental = false)
        {
            type.ThrowIfNull(nameof(type));
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));

            var entry = (type, defaultValue);

            // Re-registering a tag with the same type is allowed and overwrites it; a different
            // type throws and leaves both the entry and the flag untouched.
            if (m_settingValueTypeCache.TryGetValue(settingTag, out var existingEntry) && !existingEntry.Item1.Equals(type))
                throw new ArgumentException($"There already exists a registration for {settingTag}, but it is of type {existingEntry.Item1}");

            m_settingValueTypeCache[settingTag] = entry;

            if (isExperimental)
            {
                m_experimentalSettingTags.Add(settingTag);
            }
            else
            {
                m_experimentalSettingTags.Remove(settingTag);
            }
        }

        public void Register(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            var appSettingFields = type.GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (var appSettingField in appSettingFields)
            {
                // Only const string fields qualify; IsLiteral selects constants and IsInitOnly
                // excludes readonly fields.
                if (appSettingField.FieldType != typeof(string))
                    continue;

                if (!appSettingField.IsLiteral)
                    continue;

                if (appSettingField.IsInitOnly)
                    continue;

                var appSettingAttribute = appSettingField.GetCustomAttribute<AppSettingAttribute>();
                if (appSettingAttribute == null)
                    continue;

                var settingTag = appSettingField.GetRawConstantValue() as string;

                if (string.IsNullOrEmpty(settingTag))
                    continue;

                // The attribute's default is stored as given unless it is an enum; for example, an
                // int-backed enum member with value 2 is stored as the int 2.
                var defaultValue = appSettingAttribute.DefaultValue;

                //If it is an enum, Serialize as number instead of string because it is written to LocalStorage, and verbatim string values will cause problems when parsed by AniView.
                if (defaultValue is Enum defaultEnum)
                    defaultValue = Convert.ChangeType(defaultEnum, Enum.GetUnderlyingType(defaultEnum.GetType()), CultureInfo.InvariantCulture);

                Register(settingTag, appSettingAttribute.SettingValueType, defaultValue, appSettingAttribute.Experimental);
            }
        }

        public (bool, Type, object) TryGet(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));
            // On a miss the out variable holds the default tuple, so the result is (false, null,
            // null).
            return (m_settingValueTypeCache.TryGetValue(settingTag, out var entry), entry.Item1, entry.Item2);
        }

        /// <summary>
        /// Exposes the live set, so it reflects later registrations.
        /// </summary>
        public IEnumerable<string> ExperimentalSettings => m_experimentalSettingTags;
    }
}
