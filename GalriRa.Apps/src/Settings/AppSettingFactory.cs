/*
 * Builds typed app setting objects that read and write through one shared persistence and
 * reader-writer lock factory. Create first looks up the tag in a cache of registered factories, so
 * a registered tag wins over the requested type. Otherwise it picks a class by type and reaches
 * the generic enum setting through reflection. The constructor registers the unit scheme setting,
 * and Register adds or replaces further tag-specific factories.
 */
using System;
using System.Reflection;
using System.Threading;
using GalriRa.Apps.Services;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apps.Settings
{
    public class AppSettingFactory : IAppSettingFactory
    {
        private readonly IAppSettingsPersistence m_appSettingsPersistence;
        private readonly ReaderWriterLockSlimFactory m_readerWriterLockSlimFactory;
        private readonly IEternalCache<string, Func<IAppSetting>> m_cache;

        /// <summary>
        /// Handle to the public generic MakeEnumeration, found by name once and shared by all
        /// instances; Create closes it over a runtime enum type.
        /// </summary>
        private static readonly Lazy<MethodInfo> s_methodInfo = new Lazy<MethodInfo>(() => typeof(AppSettingFactory).GetMethod(nameof(MakeEnumeration)), LazyThreadSafetyMode.ExecutionAndPublication);

        public AppSettingFactory(IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlimFactory, Func<IEternalCache<string, Func<IAppSetting>>> cacheFactory)
        {
            cacheFactory.ThrowIfNull(nameof(cacheFactory));
            m_appSettingsPersistence = appSettingsPersistence.ThrowIfNull(nameof(appSettingsPersistence));
            m_readerWriterLockSlimFactory = readerWriterLockSlimFactory.ThrowIfNull(nameof(readerWriterLockSlimFactory));
            m_cache = cacheFactory();

            // Registered in the constructor so the tag is known before any Create call; the lambda
            // builds the setting from this factory's own persistence and lock factory.
            Register<UnitSchemeTag>("AnalysisUnitSchemeTag", (appSettingTag, persistence, e) => new AppSettingUnitSchemeTag(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory));
        }

        public IAppSetting Create(Type appSettingType, string appSettingTag)
        {
            appSettingType.ThrowIfNull(nameof(appSettingType));
            appSettingTag.ThrowIfNullOrWhiteSpace(nameof(appSettingTag));

            // Example: Create(typeof(int), "AnalysisUnitSchemeTag") returns an
            // AppSettingUnitSchemeTag, because the cache is checked before the type. Every call,
            // cached or not, returns a newly built setting object.
            if (m_cache.TryGetValue(appSettingTag, out var factory))
                return factory();

            if (appSettingType == typeof(bool))
                return new AppSettingBool(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
            if (appSettingType == typeof(int))
                return new AppSettingInt(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
            if (appSettingType == typeof(double))
                return new AppSettingDouble(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
            if (appSettingType == typeof(string))
                return new AppSettingString(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
            if (appSettingType.IsEnum)
                return s_methodInfo.Value.MakeGenericMethod(appSettingType).Invoke(this, new object[] { appSettingTag }) as IAppSetting;

            throw new ArgumentException($"Unable to create an IAppSettings<{appSettingType}> for setting {appSettingTag}.");
        }

        public IAppSetting<T> MakeEnumeration<T>(string appSettingTag) where T : struct, Enum, IConvertible
        {
            return new AppSettingEnumeration<T>(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
        }

        public void Register<T>(string appSettingTag, Func<string, IAppSettingsPersistence, ReaderWriterLockSlimFactory, IAppSetting<T>> settingFactory)
        {
            appSettingTag.ThrowIfNullOrWhiteSpace(nameof(appSettingTag));
            settingFactory.ThrowIfNull(nameof(settingFactory));

            // Assigning by index replaces any earlier factory for the same tag; each Create on
            // that tag calls the closure anew.
            m_cache[appSettingTag] = () => settingFactory(appSettingTag, m_appSettingsPersistence, m_readerWriterLockSlimFactory);
        }
    }
}
