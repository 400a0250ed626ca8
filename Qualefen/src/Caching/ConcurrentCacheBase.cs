using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Qualefen.Caching
{
    /// <summary>
    /// Basic implementation of cache by containing the functionality from <see cref="ICache{TKey,TValue}"/>. Provides afterwards an abstract implementation of the contained members to the caches that would inherit from it
    /// and allow for cache eviction policies.
    /// </summary>
    public abstract class ConcurrentCacheBase<TKey, TValue> : IDisposable
    {
        #region Private Variables

        /// <summary>
        /// Never null after construction, because a missing argument becomes an empty array.
        /// </summary>
        private readonly IEnumerable<ICachePolicy<TKey, TValue>> m_policies;
        private readonly Func<Threading.ISemaphoreSlim> m_semaphoreFactory;
        /// <summary>
        /// Creation locks are kept per key and held weakly, so a lock that is no longer used may be
        /// collected and replaced.
        /// </summary>
        private readonly IWeakReferenceCache<TKey, Threading.ISemaphoreSlim> m_creationLocks;

        #endregion

        /// <summary>
        /// Entries store accessor.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<TKey, TValue>> Entries { get; }

        /// <summary>
        /// Initializes new instance of the cache.
        /// </summary>
        /// <param name="semaphoreFactory">Factory to created <see cref="Qualefen.Threading.ISemaphoreSlim"/>.</param>
        /// <param name="policies">[Optional]Policies to intervent in the cache behavior.</param>
        /// <param name="weakReferenceCacheFactory">Factory producing <see cref="IWeakReferenceCache{TKey,TValue}"/>.</param>
        protected ConcurrentCacheBase(Func<Threading.ISemaphoreSlim> semaphoreFactory, Func<IWeakReferenceCache<TKey, Threading.ISemaphoreSlim>> weakReferenceCacheFactory, IEnumerable<ICachePolicy<TKey, TValue>> policies = default)
        {
            m_policies = policies ?? Array.Empty<ICachePolicy<TKey, TValue>>();
            m_semaphoreFactory = semaphoreFactory ?? throw new ArgumentNullException(nameof(semaphoreFactory));

            if (weakReferenceCacheFactory == null)
            {
                throw new ArgumentNullException(nameof(weakReferenceCacheFactory));
            }

            // Built once and owned by this cache for its whole lifetime.
            m_creationLocks = weakReferenceCacheFactory();

            foreach (var policy in m_policies)
            {
                // Events are subscribed before the cache is fully usable, so a policy that raises
                // an event right away calls into the cache at once.
                policy.FlushAdvised += this.m_policies_element_FlushAdvised;
                policy.EvictionAdvised += this.m_policies_element_EvictionAdvised;
            }
        }

        /// <summary>
        /// Implements disposing of the cache.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements disposing of the cache.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes so policies that outlive the cache stop reaching it; the stores
                // themselves are left alone.
                foreach (var policy in m_policies)
                {
                    policy.FlushAdvised -= this.m_policies_element_FlushAdvised;
                    policy.EvictionAdvised -= this.m_policies_element_EvictionAdvised;
                }
            }
        }

        /// <summary>
        /// Adds an object to the cache with the specified <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key of the object to be added.</param>
        /// <param name="value">The value to be added.</param>
        /// <returns>true if the key was not already present; otherwise, false.</returns>
        public bool TryAdd(TKey key, TValue value)
        {
            var added = this.TryAddCore(key, value);

            if (added)
            {
                foreach (var element in m_policies)
                {
                    // Policies are told only about new keys, never about a failed add.
                    element.OnAdd(key, value);
                }
            }

            return added;            
        }

        /// <summary>
        /// Attempts to remove and return the an object with the specified key from a cache.
        /// </summary>
        /// <param name="key">The key of the object to remove.</param>
        /// <returns>true if the object was removed successfully; otherwise, false.</returns>
        public bool TryRemove(TKey key)
        {
            var removed = this.TryRemoveCore(key, out var value);

            if (removed)
            {
                foreach (var element in m_policies)
                {
                    element.OnRemove(key, value);
                }
            }

            return removed;
        }

        /// <summary>
        /// Gets existing or add a new value with the specified key.
        /// </summary>
        /// <param name="key">Existing or new value's key.</param>
        /// <param name="factory">The factory function to execute.</param>
        /// <returns>The existing or newly added value.</returns>
        public TValue GetOrAdd(TKey key, Func<TValue> factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            // Fast path for if cache already contains element with the desired key
            if (this.TryGetValue(key, out var value))
            {
                return value;
            }

            // Per-key lock so that only one value is created for the same key at a time
            var creationLock = this.GetCreationLock(key);

            // Contains the resulting value
            TValue newValue;

            // Retry until a value is either found or added
            while (true)
            {
                creationLock.Wait();
                try
                {
                    // If another thread populated the cache, return its value
                    if (this.TryGetValue(key, out value))
                    {
                        newValue = value;
                        break;
                    }

                    // If the factory throws, the finally block releases the lock and the exception
                    // goes to the caller, so nothing is cached.
                    var result = factory();

                    // Store the generated value and return it
                    if (this.TryAdd(key, result))
                    {
                        newValue = result;
                        break;
                    }
                }
                finally
                {
                    creationLock.Release();
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets existing or add a new value with the specified key.
        /// </summary>
        /// <param name="key">Existing or new value's key.</param>
        /// <param name="factory">The factory function to execute asynchronously.</param>
        /// <param name="useFactoryOnCapturedContext">Whether to continue on the captured context after awaiting.</param>
        public async ValueTask<TValue> GetOrAddAsync(TKey key, Func<Task<TValue>> factory, bool useFactoryOnCapturedContext = false)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            // Fast path for if cache already contains element with the desired key
            if (this.TryGetValue(key, out var value))
            {
                return value;
            }

            // Per-key lock so that only one value is created for the same key at a time
            var creationLock = this.GetCreationLock(key);

            // Contains the resulting value
            TValue newValue;

            // Retry until a value is either found or added
            while (true)
            {
                await creationLock.WaitAsync().ConfigureAwait(useFactoryOnCapturedContext);
                try
                {
                    // If another thread populated the cache, return its value
                    if (this.TryGetValue(key, out value))
                    {
                        newValue = value;
                        break;
                    }

                    // The factory is awaited while the key's lock is held, so other callers for
                    // the same key wait asynchronously.
                    var result = await factory().ConfigureAwait(useFactoryOnCapturedContext);

                    // Store the generated value and return it
                    if (this.TryAdd(key, result))
                    {
                        newValue = result;
                        break;
                    }
                }
                finally
                {
                    creationLock.Release();
                }
            }

            return newValue;
        }

        /// <summary>
        /// Attempt to get existing or add a new value with the specified key.
        /// </summary>
        /// <param name="key">Existing or new value's key.</param>
        /// <param name="factory">The factory function to execute, if the key is not already present.</param>
        /// <param name="value">The value for the <paramref name="key"/>. This will be either the existing value for the <paramref name="key"/>, or if the key was not in the cache, the newly added value.</param>
        public void TryAddOrGetValue(TKey key, Func<TValue> factory, out TValue value)
        {
            value = GetOrAdd(key, factory);
        }

        /// <summary>
        /// Gets an object from the cache with a specified key if it exists.
        /// </summary>
        /// <param name="key">The key of the object to get.</param>
        /// <param name="value">The value for the <paramref name="key"/>, or if the <paramref name="key"/> does not exist, the <param name="value"></param> contains the default.</param>
        /// <returns>true if the object was retrieved successfully; otherwise, false.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool got = this.TryGetValueCore(key, out value);

            if (got)
            {
                foreach (var element in m_policies)
                {
                    // Every successful read, including the checks inside GetOrAdd, counts as an
                    // access for the policies.
                    element.OnGet(key, value);
                }
            }

            return got;
        }

        /// <summary>
        /// Clears the cache of all objects.
        /// </summary>
        public void Clear()
        {
            this.ClearCore();

            foreach (var element in m_policies)
            {
                // Policies are notified after the store is already empty.
                element.OnClear();
            }
        }

        /// <summary>
        /// Gets or sets the value with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to get or set.</param>
        /// <returns>The value of the key if exists, otherwise the default value.</returns>
        public TValue this[TKey key]
        {
            get
            {
                if (TryGetValue(key, out var value))
                {
                    return value;
                }

                // A missing key and a stored default value look the same to callers.
                return default;
            }
            set
            {
                // Overwrites do not take the creation lock, and OnAdd runs even when the key was
                // already present.
                this.SetCore(key, value);

                foreach (var element in m_policies)
                {
                    element.OnAdd(key, value);
                }
            }
        }

        #region Private Methods

        private Threading.ISemaphoreSlim GetCreationLock(TKey key)
        {
            // Locking the weak cache itself makes two callers for the same key get the same
            // semaphore.
            lock (m_creationLocks)
            {
                return ((ICache<TKey, Threading.ISemaphoreSlim>)m_creationLocks).GetOrAdd(key, m_semaphoreFactory);
            }
        }

        private void m_policies_element_FlushAdvised(object sender, EventArgs e)
        {
            // A flush runs on whatever thread raised the policy event.
            this.Clear();
        }

        private void m_policies_element_EvictionAdvised(object sender, CachePolicyEvictionEventArgs<TKey, TValue> e)
        {
            // A fixed list of evictees takes priority; the generator is called only when that list
            // is null.
            var keysToRemove = e.Evictees ?? e.EvicteesGenerator(Entries);

            // The keys are materialized first so that removing them does not change the sequence
            // being enumerated.
            foreach (var key in keysToRemove.ToList())
            {
                this.TryRemove(key);
            }
        }

        #endregion

        #region Protected Abstract Methods

        /// <summary>
        /// Adds an object to the cache with the specified <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key of the object to be added.</param>
        /// <param name="value">The value to be added.</param>
        /// <returns>true if the key was not already present; otherwise, false.</returns>
        protected abstract bool TryAddCore(TKey key, TValue value);

        /// <summary>
        /// Attempts to remove and return the an object with the specified key from a cache.
        /// </summary>
        /// <param name="key">The key of the object to remove.</param>
        /// <param name="value">The object removed.</param>
        /// <returns>true if the object was removed successfully; otherwise, false.</returns>
        protected abstract bool TryRemoveCore(TKey key, out TValue value);

        /// <summary>
        /// Gets an object from the cache with a specified key if it exists.
        /// </summary>
        /// <param name="key">The key of the object to get.</param>
        /// <param name="value">The value for the <paramref name="key"/>, or if the <paramref name="key"/> does not exist, the <param name="value"></param> contains the default.</param>
        /// <returns>true if the object was retrieved successfully; otherwise, false.</returns>
        protected abstract bool TryGetValueCore(TKey key, out TValue value);

        /// <summary>
        /// Clears the cache of all objects.
        /// </summary>
        protected abstract void ClearCore();

        /// <summary>
        /// Gets or sets the value with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to get or set.</param>
        protected abstract void SetCore(TKey key, TValue value);

        #endregion
    }
}
