using System;
using System.Collections.Generic;

namespace Qualefen.Caching
{
    /// <summary>
    /// Names the keys a cache policy advises evicting: either a fixed list, or a generator that picks them from the
    /// cache's current entries.
    /// </summary>
    public class CachePolicyEvictionEventArgs<TKey, TValue> : EventArgs
    {
        public CachePolicyEvictionEventArgs(IEnumerable<TKey> evictees)
        {
            Evictees = evictees ?? throw new ArgumentNullException(nameof(evictees));
        }

        public CachePolicyEvictionEventArgs(Func<IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable<TKey>> evicteesGenerator)
        {
            EvicteesGenerator = evicteesGenerator ?? throw new ArgumentNullException(nameof(evicteesGenerator));
        }

        /// <summary>
        /// The keys to evict, or null when <see cref="EvicteesGenerator"/> picks them.
        /// </summary>
        public IEnumerable<TKey> Evictees { get; }

        /// <summary>
        /// Picks the keys to evict from the cache's entries; used when <see cref="Evictees"/> is null.
        /// </summary>
        public Func<IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable<TKey>> EvicteesGenerator { get; }
    }
}
