using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Qualefen.Caching
{
    /// <inheritdoc cref="IConcurrentEternalCache{TKey,TValue}"/>
    public class ConcurrentEternalCache<TKey, TValue> : ConcurrentCacheBase<TKey, TValue>, IConcurrentEternalCache<TKey, TValue>
    {
        /// <summary>
        /// The store that will hold the key/value pairs.
        /// </summary>
        private readonly ConcurrentDictionary<TKey, TValue> m_store = new ConcurrentDictionary<TKey, TValue>();

        /// <summary>
        /// Initializes new instance of the cache.
        /// </summary>
        /// <param name="semaphoreFactory">Factory to created <see cref="Qualefen.Threading.ISemaphoreSlim"/>.</param>
        /// <param name="policies">[Optional]Policies to intervent in the cache behavior.</param>
        /// <param name="weakReferenceCacheFactory">Factory producing <see cref="IWeakReferenceCache{TKey,TValue}"/>.</param>
        public ConcurrentEternalCache(System.Func<Threading.ISemaphoreSlim> semaphoreFactory, System.Func<IWeakReferenceCache<TKey, Threading.ISemaphoreSlim>> weakReferenceCacheFactory, IEnumerable<ICachePolicy<TKey, TValue>> policies = default) : base(semaphoreFactory, weakReferenceCacheFactory, policies)
        {
        }

        #region Public Members        

        /// <summary>
        /// Determines whether the cache contains the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the cache</param>
        /// <returns>true if the cache contains an element with the specified key otherwise, false.</returns>
        public bool Contains(TKey key)
        {
            // Reads the store directly, so policies are not told about the access.
            return m_store.ContainsKey(key);
        }

        /// <summary>
        /// Store accessor implementation.
        /// </summary>
        protected sealed override IEnumerable<KeyValuePair<TKey, TValue>> Entries => m_store;

        /// <summary>
        /// Adds an object to the cache with the specified <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key of the object to be added.</param>
        /// <param name="value">The value to be added.</param>
        /// <returns>true if the key was not already present; otherwise, false.</returns>
        protected sealed override bool TryAddCore(TKey key, TValue value)
        {
            // Fails without overwriting when the key already exists.
            return m_store.TryAdd(key, value);
        }

        /// <summary>
        /// Attempts to remove and return the an object with the specified key from a cache.
        /// </summary>
        /// <param name="key">The key of the object to remove.</param>
        /// <param name="value">The object removed.</param>
        /// <returns>true if the object was removed successfully; otherwise, false.</returns>
        protected sealed override bool TryRemoveCore(TKey key, out TValue value)
        {
            return m_store.TryRemove(key, out value);
        }

        /// <summary>
        /// Gets an object from the cache with a specified key if it exists.
        /// </summary>
        /// <param name="key">The key of the object to get.</param>
        /// <param name="value">The value for the <paramref name="key"/>, or if the <paramref name="key"/> does not exist, the <param name="value"></param> contains the default.</param>
        /// <returns>true if the object was retrieved successfully; otherwise, false.</returns>
        protected sealed override bool TryGetValueCore(TKey key, out TValue value)
        {
            return m_store.TryGetValue(key, out value);
        }

        /// <summary>
        /// Clears the cache of all objects.
        /// </summary>
        protected sealed override void ClearCore()
        {
            m_store.Clear();
        }

        /// <summary>
        /// Gets or sets the value with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to get or set.</param>
        protected sealed override void SetCore(TKey key, TValue value)
        {
            // Adds a new entry or replaces an existing one.
            m_store[key] = value;
        }

        #endregion
    }
}
