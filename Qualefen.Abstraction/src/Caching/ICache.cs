using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Qualefen.Caching
{
    public interface ICache<TKey, TValue>
    {
        /// <summary>
        /// Gets the value of the key, or the default value when it is absent; sets adds or replaces it.
        /// </summary>
        TValue this[TKey key] { get; set; }

        bool TryAdd(TKey key, TValue value);
        bool TryRemove(TKey key);
        bool TryGetValue(TKey key, out TValue value);
        bool Contains(TKey key);
        void Clear();

        TValue GetOrAdd(TKey key, Func<TValue> factory);
        ValueTask<TValue> GetOrAddAsync(TKey key, Func<Task<TValue>> factory, bool useFactoryOnCapturedContext = false);
        void TryAddOrGetValue(TKey key, Func<TValue> factory, out TValue value);
    }

    /// <summary>
    /// Holds its values weakly: a value that is collected drops out of the cache.
    /// </summary>
    public interface IWeakReferenceCache<TKey, TObject> : ICache<TKey, TObject> where TObject : class
    {
    }

    /// <summary>
    /// Holds its values until they are removed.
    /// </summary>
    public interface IEternalCache<TKey, TValue> : ICache<TKey, TValue>
    {
        IEnumerable<TValue> Values { get; }
    }

    /// <summary>
    /// A cache that is safe to use from several threads at once.
    /// </summary>
    public interface IConcurrentCache<TKey, TValue> : ICache<TKey, TValue>
    {
    }

    /// <summary>
    /// A thread-safe <see cref="IWeakReferenceCache{TKey, TObject}"/> whose policies may flush or evict entries.
    /// </summary>
    public interface IConcurrentWeakReferenceCache<TKey, TObject> : IConcurrentCache<TKey, TObject>, IDisposable where TObject : class
    {
    }

    /// <summary>
    /// A thread-safe <see cref="IEternalCache{TKey, TValue}"/> whose policies may flush or evict entries.
    /// </summary>
    public interface IConcurrentEternalCache<TKey, TValue> : IConcurrentCache<TKey, TValue>, IDisposable
    {
    }

    public interface IConcurrentWeakReferenceCacheFactory<TKey, TObject> where TObject : class
    {
        IConcurrentWeakReferenceCache<TKey, TObject> Create(IEnumerable<ICachePolicy<TKey, TObject>> policies = null);
        IConcurrentWeakReferenceCache<TKey, TObject> CreateWithDefaultPolicies();
    }

    public interface IConcurrentEternalCacheFactory<TKey, TObject> where TObject : class
    {
        IConcurrentEternalCache<TKey, TObject> Create(IEnumerable<ICachePolicy<TKey, TObject>> policies = null);
        IConcurrentEternalCache<TKey, TObject> CreateWithDefaultPolicies();
    }

    public interface IObjectPool<T> where T : class
    {
        /// <summary>
        /// Takes a pooled object, or, when the pool is empty and <paramref name="createNewIfEmpty"/> is true, a new one.
        /// </summary>
        bool TryTake(out T value, bool createNewIfEmpty = true);
        void Return(T value);
    }

    /// <summary>
    /// An <see cref="IObjectPool{T}"/> that holds its objects weakly.
    /// </summary>
    public interface IWeakReferenceObjectPool<T> : IObjectPool<T> where T : class
    {
    }
}
