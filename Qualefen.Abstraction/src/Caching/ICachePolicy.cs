using System;

namespace Qualefen.Caching
{
    /// <summary>
    /// Is told of a cache's changes and may advise it to flush or to evict entries.
    /// </summary>
    public interface ICachePolicy<TKey, TValue>
    {
        void OnAdd(TKey key, TValue value);
        void OnRemove(TKey key, TValue value);
        void OnGet(TKey key, TValue value);
        void OnClear();

        event EventHandler FlushAdvised;
        event EventHandler<CachePolicyEvictionEventArgs<TKey, TValue>> EvictionAdvised;
    }

    /// <summary>
    /// Advises a flush when the platform asks for memory to be trimmed.
    /// </summary>
    public interface IMemoryTrimCachePolicy<TKey, TValue> : ICachePolicy<TKey, TValue>
    {
    }
}
