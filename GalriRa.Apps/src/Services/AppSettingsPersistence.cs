/*
 * Reads and writes typed app settings in a settings storage, using a repository of registered
 * setting types to check each call and to supply defaults. The constructor registers AppSettings
 * with that repository, so every tag used later must be declared there. Getters check that the
 * registered type can be read as the requested type, then read storage with the registered
 * default, or with a fallback from the default-value repository for int, string and enum settings.
 * Setters check the opposite direction, read the old value the same way, write the new one and log
 * the change. Enums are stored as their int value.
 */
using GalriRa.Apps.Persistence;
using GalriRa.Apps.Settings;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalriRa.Apps.Services
{
    public class AppSettingsPersistence : IAppSettingsPersistence
    {
        /// <summary>
        /// Storage, the default-value repository and the logger are Lazy, so each is created on
        /// first use, not when this object is built.
        /// </summary>
        private readonly Lazy<ISettingsStorage> m_settingsStorage;
        private readonly ISettingValueTypeRepository m_settingValueTypeRepository;
        private readonly Lazy<IDefaultValueRepository> m_defaultValueRepository;
        private readonly Lazy<ILogger> m_logger;

        public AppSettingsPersistence([ValidatedNotNull] Lazy<ISettingsStorage> settingsStorage, [ValidatedNotNull] Lazy<IDefaultValueRepository> defaultValueRepository, [ValidatedNotNull] ISettingValueTypeRepository settingValueTypeRepository, [ValidatedNotNull] Lazy<ILogger> logger)
        {
            m_settingsStorage = settingsStorage.ThrowIfNull(nameof(settingsStorage));
            m_defaultValueRepository = defaultValueRepository.ThrowIfNull(nameof(defaultValueRepository));
            m_settingValueTypeRepository = settingValueTypeRepository.ThrowIfNull(nameof(settingValueTypeRepository));
            m_logger = logger.ThrowIfNull(nameof(logger));
            // Must run before any get or set, since TryGet reports unregistered tags as not found
            // and every accessor then throws ArgumentException.
            m_settingValueTypeRepository.Register(typeof(AppSettings));
        }

        public void SetBool(string settingTag, bool value)
        {
            var defaultValueObject = GetDefaultForSetting<bool>(settingTag);
            // The registered default is unboxed straight to bool with no repository fallback, so a
            // bool setting needs a boxed bool default.
            var oldValue = m_settingsStorage.Value.GetValueOrDefault(settingTag, (bool)defaultValueObject);
            m_settingsStorage.Value.AddOrUpdateValue(settingTag, value);
            Log(oldValue, value, settingTag);
        }

        public bool GetBool(string settingTag)
        {
            var defaultValueObject = GetDefaultForGetting<bool>(settingTag);
            var val = m_settingsStorage.Value.GetValueOrDefault(settingTag, (bool)defaultValueObject);
            return val;
        }

        public void SetInt(string settingTag, int value)
        {
            var defaultValueObject = GetDefaultForSetting<int>(settingTag);
            // The as int? cast yields null when the registered default is missing or not an int;
            // for example a default of 5 is used as is, while no default makes
            // GetDefaultIntValueFor supply the value.
            var defaultValue = defaultValueObject as int? ?? m_defaultValueRepository.Value.GetDefaultIntValueFor(settingTag);
            var oldValue = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            m_settingsStorage.Value.AddOrUpdateValue(settingTag, value);
            Log(oldValue, value, settingTag);
        }

        public int GetInt(string settingTag)
        {
            var defaultValueObject = GetDefaultForGetting<int>(settingTag);
            var defaultValue = defaultValueObject as int? ?? m_defaultValueRepository.Value.GetDefaultIntValueFor(settingTag);
            var val = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            return val;
        }

        public void SetDouble(string settingTag, double value)
        {
            var defaultValueObject = GetDefaultForSetting<double>(settingTag);
            // As with bool, the registered default must be a boxed double for the unboxing cast to
            // succeed.
            var oldValue = m_settingsStorage.Value.GetValueOrDefault(settingTag, (double)defaultValueObject);
            m_settingsStorage.Value.AddOrUpdateValue(settingTag, value);
            Log(oldValue, value, settingTag);
        }

        public double GetDouble(string settingTag)
        {
            var defaultValueObject = GetDefaultForGetting<double>(settingTag);
            var val = m_settingsStorage.Value.GetValueOrDefault(settingTag, (double)defaultValueObject);
            return val;
        }

        public void SetString(string settingTag, string value)
        {
            var defaultValueObject = GetDefaultForSetting<string>(settingTag);
            // A registered default that is null or not a string falls back to the repository's
            // string default.
            string defaultValue = defaultValueObject as string ?? m_defaultValueRepository.Value.GetDefaultStringValueFor(settingTag);
            string oldValue = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            m_settingsStorage.Value.AddOrUpdateValue(settingTag, value);
            Log(oldValue, value, settingTag);
        }

        public string GetString(string settingTag)
        {
            var defaultValueObject = GetDefaultForGetting<string>(settingTag);
            string defaultValue = defaultValueObject as string ?? m_defaultValueRepository.Value.GetDefaultStringValueFor(settingTag);
            string val = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            return val;
        }

        public void SetUnitSchemeTag(string settingTag, UnitSchemeTag value)
        {
            // Stored as its string value, so GetString on the same tag returns that text.
            SetString(settingTag, value.Value);
        }

        public UnitSchemeTag GetUnitSchemeTag(string settingTag)
        {
            var unitString = GetString(settingTag);
            // A null or empty string, whether stored or the default, falls back to the
            // repository's unit scheme default instead of producing an empty tag.
            if (!string.IsNullOrEmpty(unitString))
            {
                return new UnitSchemeTag(unitString);
            }
            else
            {
                return m_defaultValueRepository.Value.GetDefaultValueForUnitSchemeTag();
            }
        }

        public void SetEnum<T>(string settingTag, T value) where T : struct, Enum, IConvertible
        {
            var defaultValueObject = GetDefaultForSetting<T>(settingTag);
            int defaultValue;
            // Only a default boxed as int is used; anything else falls back to
            // GetDefaultIntValueFor.
            if (defaultValueObject is int i)
                defaultValue = i;
            else
                defaultValue = m_defaultValueRepository.Value.GetDefaultIntValueFor(settingTag);

            var oldValue = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            // The enum is written as its int value, the same form GetEnumAsInt reads back.
            m_settingsStorage.Value.AddOrUpdateValue(settingTag, ConvertToInt(value));

            object? oldValueObject = null;
            // A stored int that names no member of T, for example 7 when T defines only 0 to 2, is
            // logged as an empty string instead of being cast.
            if (Enum.IsDefined(typeof(T), oldValue))
            {
                oldValueObject = ConvertToEnum<T>(oldValue);
            }

            Log(oldValueObject, value, settingTag);
        }

        public T GetEnum<T>(string settingTag) where T : struct, Enum, IConvertible
        {
            var defaultValueObject = GetDefaultForGetting<T>(settingTag);
            var val = GetEnumAsInt(settingTag, defaultValueObject);
            // The stored int is cast to T without checking it against T's members, so an unknown
            // number comes back as an unnamed value of T.
            var value = ConvertToEnum<T>(val);
            return value;
        }

        /// <summary>
        /// Shared by GetEnum and GetBoxedValue; it does no type check, because its callers have
        /// already looked up the tag.
        /// </summary>
        private int GetEnumAsInt(string settingTag, object defaultValueObject)
        {
            int defaultValue;
            if (defaultValueObject is int i)
                defaultValue = i;
            else
                defaultValue = m_defaultValueRepository.Value.GetDefaultIntValueFor(settingTag);

            int val = m_settingsStorage.Value.GetValueOrDefault(settingTag, defaultValue);
            return val;
        }

        public (object? Old, object? New) ResetToDefault(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));
            // Old and new values are both read through GetBoxedValue, so the logged pair and the
            // returned tuple have the same shape: ints for enums, UnitSchemeTag for the analysis
            // unit tag.
            object? oldObject = GetBoxedValue(settingTag);

            // Remove the value, which will mean the setting will return its default next time it is accessed.
            m_settingsStorage.Value.Remove(settingTag);

            // With the stored value removed, this read returns the default.
            object? newObject = GetBoxedValue(settingTag);

            Log(oldObject, newObject, settingTag);

            return (oldObject, newObject);
        }

        public object? GetBoxedValue(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));

            // Dispatches on the registered type instead of a type parameter, which lets
            // ResetToDefault read any setting without knowing its type.
            var (found, valueType, defaultValue) = m_settingValueTypeRepository.TryGet(settingTag);
            if (!found)
            {
                throw new ArgumentException($"Could not get value type for app setting {settingTag}.", nameof(settingTag));
            }

            if (valueType == typeof(string))
            {
                // This tag is stored as a string but returned as a UnitSchemeTag, which also
                // applies the empty-string fallback in GetUnitSchemeTag.
                if (settingTag == "AnalysisUnitSchemeTag")
                {
                    return GetUnitSchemeTag(settingTag);
                }
                return GetString(settingTag);
            }
            else if (valueType == typeof(bool))
            {
                return GetBool(settingTag);
            }
            else if (valueType == typeof(int))
            {
                return GetInt(settingTag);
            }
            else if (valueType == typeof(double))
            {
                return GetDouble(settingTag);
            }
            else if (valueType.IsEnum)
            {
                // Enums come back as a boxed int, not as the enum type, because no type parameter
                // is available here.
                return GetEnumAsInt(settingTag, defaultValue);
            }

            // An unknown type was provided or no value type added or value type was null etc.
            return null;
        }

        public IEnumerable<string> Experimental => m_settingValueTypeRepository.ExperimentalSettings;

        /// <summary>
        /// Setting requires the registered type to accept T, and getting requires T to accept the
        /// registered type; for example, a setting registered as object could be set with any T but
        /// read only as object.
        /// </summary>
        private object GetDefaultForSetting<T>(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));

            var (found, valueType, defaultValue) = m_settingValueTypeRepository.TryGet(settingTag);

            if (!found)
            {
                throw new ArgumentException($"Could not get value type for app setting {settingTag}.", nameof(settingTag));
            }

            if (!valueType.IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException($"Setting of type {valueType} cannot be set with {typeof(T)}.");
            }

            return defaultValue;
        }

        private object GetDefaultForGetting<T>(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));

            var (found, valueType, defaultValue) = m_settingValueTypeRepository.TryGet(settingTag);

            if (!found)
            {
                throw new ArgumentException($"Could not get value type for app setting {settingTag}.", nameof(settingTag));
            }

            if (!typeof(T).IsAssignableFrom(valueType))
            {
                throw new ArgumentException($"Setting of type {valueType} cannot be got as a {typeof(T)}.");
            }

            return defaultValue;
        }

        /// <summary>
        /// Null old or new values are logged as empty strings; other values use their own ToString.
        /// </summary>
        private void Log(object? oldValue, object? newValue, string settingTag)
        {
            var log = m_logger.Value;
            log.LogEvent("Setting updated", new Dictionary<string, string>
            {
                { "Setting", settingTag },
                { "Old Value", oldValue?.ToString() ?? string.Empty },
                { "New Value", newValue?.ToString() ?? string.Empty }
            });
        }

        private static int ConvertToInt<T>(T value) where T : struct, Enum, IConvertible
        {
            // Goes through IConvertible to get the enum's numeric value.
            return value.ToInt32(CultureInfo.InvariantCulture);
        }

        private static T ConvertToEnum<T>(int value) where T : struct, Enum, IConvertible
        {
            // Boxing the int and unboxing it as T works because the CLR allows unboxing a boxed
            // int to an enum whose underlying type is int; other underlying types throw
            // InvalidCastException.
            return (T)(object)value;
        }
    }
}
