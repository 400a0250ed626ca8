/*
 * Declares a factory for plain IDictionary instances, so code can request a map without naming its
 * concrete type. The overloads take the same parameters as Dictionary's constructors: empty,
 * copied from another dictionary, initial capacity, and a key equality comparer.
 */
using System.Collections.Generic;

namespace Qualefen.Collections.Generic.Factories
{
    public interface IDictionaryFactory
    {
        IDictionary<TKey, TValue> Create<TKey, TValue>();
        IDictionary<TKey, TValue> Create<TKey, TValue>(IDictionary<TKey, TValue> dictionary);

        IDictionary<TKey, TValue> Create<TKey, TValue>(IEqualityComparer<TKey> comparer);
        IDictionary<TKey, TValue> Create<TKey, TValue>(int capacity);

        IDictionary<TKey, TValue> Create<TKey, TValue>(IDictionary<TKey, TValue> dictionary,
            IEqualityComparer<TKey> comparer);

        IDictionary<TKey, TValue> Create<TKey, TValue>(int capacity, IEqualityComparer<TKey> comparer);
    }
}
