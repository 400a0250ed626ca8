/*
 * Lets the framework's concurrent dictionary stand in wherever IConcurrentDictionary is expected.
 * Each constructor passes its arguments straight to the matching base constructor and adds no
 * behaviour of its own.
 */
using System.Collections.Generic;

namespace Qualefen.Collections.Generic
{
    /// <summary>
    /// The framework's concurrent dictionary behind <see cref="IConcurrentDictionary{TKey, TValue}"/>.
    /// </summary>
    public class ConcurrentDictionary<TKey, TValue> : System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>, IConcurrentDictionary<TKey, TValue>
    {
        public ConcurrentDictionary() { }

        /// <summary>
        /// The base constructor throws ArgumentNullException on a null collection and
        /// ArgumentException when the collection repeats a key.
        /// </summary>
        public ConcurrentDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection) : base(collection) { }

        /// <summary>
        /// A null comparer makes the base constructor fall back to the default equality comparer
        /// for TKey.
        /// </summary>
        public ConcurrentDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }

        public ConcurrentDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer) : base(collection, comparer) { }

        /// <summary>
        /// The base constructor throws ArgumentOutOfRangeException when concurrencyLevel is below 1
        /// or capacity is negative.
        /// </summary>
        public ConcurrentDictionary(int concurrencyLevel, int capacity) : base(concurrencyLevel, capacity) { }

        public ConcurrentDictionary(int concurrencyLevel, IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer) : base(concurrencyLevel, collection, comparer) { }

        public ConcurrentDictionary(int concurrencyLevel, int capacity, IEqualityComparer<TKey> comparer) : base(concurrencyLevel, capacity, comparer) { }
    }
}
