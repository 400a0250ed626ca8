using System;

namespace Qualefen.Caching
{
    /// <inheritdoc cref="ICache{TKey,TValue}"/>
    public abstract class CacheBase<TKey, TValue>
    {
        /// <summary>
        /// Gets existing or add a new value with the specified key.
        /// </summary>
        /// <param name="key">Existing or new value's key.</param>
        /// <param name="factory">The factory function to execute asynchronously.</param>
        public abstract TValue GetOrAdd(TKey key, Func<TValue> factory);

        /// <summary>
        /// Attempt to get existing or add a new value with the specified key.
        /// </summary>
        /// <param name="key">Existing or new value's key.</param>
        /// <param name="factory">The factory function to execute asynchronously, if the key is not already present.</param>
        /// <param name="value">The value for the <paramref name="key"/>. This will be either the existing value for the <paramref name="key"/>, or if the key was not in the cache, the newly added value.</param>
        public void TryAddOrGetValue(TKey key, Func<TValue> factory, out TValue value)
        {
            value = this.GetOrAdd(key, factory);
        }
    }
}
