/*
 * Declares a factory for IConcurrentDictionary instances, so callers can get a thread-shared map
 * without naming a concrete type. Its seven overloads take the same parameter sets as the
 * framework's ConcurrentDictionary constructors: empty, seeded from key/value pairs, with a key
 * comparer, and with concurrency level and capacity values.
 */
using System.Collections.Generic;

namespace Qualefen.Collections.Generic.Factories
{
    public interface IConcurrentDictionaryFactory
    {
        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>();
        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> collection);

        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEqualityComparer<TKey> comparer);

        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> collection,
            IEqualityComparer<TKey> comparer);

        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel, int capacity);

        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel,
            IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer);

        IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel, int capacity,
            IEqualityComparer<TKey> comparer);
    }
}
