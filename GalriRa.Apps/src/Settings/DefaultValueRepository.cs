/*
 * Supplies default values for settings: the unit scheme default comes from its own selector, and
 * string or int defaults are looked up by setting tag in two caches of lazily built selectors. The
 * constructor seeds the int cache with one entry, the time region calculation mode. Its selector
 * is created only on the first request and then reused. Tags with no selector give null for
 * strings and zero for ints.
 */
using System;
using System.Threading;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Apps.Settings
{
    public class DefaultValueRepository : IDefaultValueRepository
    {
        private readonly Lazy<IUnitSchemeDefaultValueSelector> m_unitSchemeDefaultValueSelector;
        /// <summary>
        /// Nothing in this class adds to the string cache, so its entries come only from what the
        /// cache factory returns.
        /// </summary>
        private readonly IEternalCache<string, Lazy<IDefaultValueSelector<string>>> m_defaultStringValueSelectorsCache;
        private readonly IEternalCache<string, Lazy<IDefaultValueSelector<int>>> m_defaultIntValueSelectorsCache;

        public DefaultValueRepository(Lazy<IUnitSchemeDefaultValueSelector> unitSchemeDefaultValueSelector, Func<ITimeRegionCalculationModeDefaultValueSelector> timeRegionCalculationModeDefaultValueSelectorFactory, Func<IEternalCache<string, Lazy<IDefaultValueSelector<string>>>> defaultStringValueSelectorsCacheFactory, Func<IEternalCache<string, Lazy<IDefaultValueSelector<int>>>> defaultIntValueSelectorsCacheFactory)
        {
            timeRegionCalculationModeDefaultValueSelectorFactory.ThrowIfNull(nameof(timeRegionCalculationModeDefaultValueSelectorFactory));
            defaultStringValueSelectorsCacheFactory.ThrowIfNull(nameof(defaultStringValueSelectorsCacheFactory));
            defaultIntValueSelectorsCacheFactory.ThrowIfNull(nameof(defaultIntValueSelectorsCacheFactory));

            m_unitSchemeDefaultValueSelector = unitSchemeDefaultValueSelector.ThrowIfNull(nameof(unitSchemeDefaultValueSelector));
            m_defaultStringValueSelectorsCache = defaultStringValueSelectorsCacheFactory();
            m_defaultIntValueSelectorsCache = defaultIntValueSelectorsCacheFactory();

            // Wrapping the factory in a Lazy defers building the selector, and whatever it depends
            // on, until this default is first requested.
            m_defaultIntValueSelectorsCache.TryAdd("AnalysisTimeRegionCalculationMode", DefaultIntValueSelectorFactoryCache<int>(timeRegionCalculationModeDefaultValueSelectorFactory));
        }

        public string GetDefaultStringValueFor(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));
            string defaultString = null;
            if (m_defaultStringValueSelectorsCache.TryGetValue(settingTag, out var lazyStringDefaultValueSelector))
                defaultString = lazyStringDefaultValueSelector.Value.SelectDefaultValue();
            return defaultString;
        }

        public int GetDefaultIntValueFor(string settingTag)
        {
            settingTag.ThrowIfNullOrWhiteSpace(nameof(settingTag));
            // Zero is returned for unknown tags, so callers cannot tell a missing selector from a
            // real default of zero.
            var defaultInt = 0;
            if (m_defaultIntValueSelectorsCache.TryGetValue(settingTag, out var lazyIntDefaultValueSelector))
                defaultInt = lazyIntDefaultValueSelector.Value.SelectDefaultValue();
            return defaultInt;
        }

        public UnitSchemeTag GetDefaultValueForUnitSchemeTag() => m_unitSchemeDefaultValueSelector.Value.SelectDefaultValue();

        /// <summary>
        /// ExecutionAndPublication makes concurrent first reads run the factory once and share its
        /// result.
        /// </summary>
        internal static Lazy<IDefaultValueSelector<T>> DefaultIntValueSelectorFactoryCache<T>(Func<IDefaultValueSelector<T>> factory) => new Lazy<IDefaultValueSelector<T>>(factory, LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
