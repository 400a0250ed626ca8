using System;
using System.Collections.Generic;

namespace Qualefen.Caching
{
    /// <inheritdoc cref="IConcurrentEternalCacheFactory{TKey,TObject}"/>
    public class ConcurrentEternalCacheFactory<TKey, TObject> : IConcurrentEternalCacheFactory<TKey, TObject> where TObject : class
    {
        private readonly Func<IEnumerable<ICachePolicy<TKey, TObject>>, IConcurrentEternalCache<TKey, TObject>> m_factory;
        private readonly Lazy<IEnumerable<ICachePolicy<TKey, TObject>>> m_defaultPolicies;

        /// <summary>
        /// Initializes new instance of <see cref="ConcurrentEternalCacheFactory{TKey,TObject}"/>.
        /// </summary>
        /// <param name="factory">The factory method that creates instances upon the specified eviction <see cref="ICachePolicy{TKey,TValue}"/>.</param>
        public ConcurrentEternalCacheFactory(Func<IEnumerable<ICachePolicy<TKey, TObject>>, IConcurrentEternalCache<TKey, TObject>> factory, Lazy<IMemoryTrimCachePolicy<TKey, TObject>> memoryTrimCachePolicy)
        {
            // Only the wrapper is needed now; the policy is built on the first call to
            // CreateWithDefaultPolicies.
            if (memoryTrimCachePolicy == null)
            {
                throw new ArgumentNullException(nameof(memoryTrimCachePolicy));
            }

            m_factory = factory ?? throw new ArgumentNullException(nameof(factory));
            // The lazy array is shared, so every cache from CreateWithDefaultPolicies subscribes
            // to the same policy instance.
            m_defaultPolicies = new Lazy<IEnumerable<ICachePolicy<TKey, TObject>>>(() => new ICachePolicy<TKey, TObject>[] { memoryTrimCachePolicy.Value });
        }

        /// <summary>
        /// Create instance of cache with the provided eviction policies.
        /// </summary>
        /// <param name="policies">The eviction policies the cache will use. If the value is null, the cache will be create without any policy support.</param>
        /// <returns>Instance of cache of type <see cref="IConcurrentEternalCache{TKey,TValue}"/>.</returns>
        public IConcurrentEternalCache<TKey, TObject> Create(IEnumerable<ICachePolicy<TKey, TObject>> policies = default)
        {
            // A null argument is passed on unchanged; the cache base turns it into no policies.
            return m_factory(policies);
        }

        /// <summary>
        /// Create instance of cache with the default eviction policies.
        /// </summary>
        /// <returns>Instance of cache of type <see cref="IConcurrentEternalCache{TKey,TValue}"/>.</returns>
        public IConcurrentEternalCache<TKey, TObject> CreateWithDefaultPolicies()
        {
            return m_factory(m_defaultPolicies.Value);
        }
    }
}
