/*
 * Extends IDictionary with members whose signatures match ConcurrentDictionary's add-or-update,
 * get-or-add, try-add, try-remove, try-update and to-array methods. Callers can use those
 * operations through an interface rather than the concrete framework type. The update overloads
 * differ only in whether the first value comes from a factory or is passed directly.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Collections.Generic
{
    public interface IConcurrentDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory);

        TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory);

        TValue GetOrAdd(TKey key, TValue value);

        TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory);

        KeyValuePair<TKey, TValue>[] ToArray();

        bool TryAdd(TKey key, TValue value);

        bool TryRemove(TKey key, out TValue value);

        bool TryUpdate(TKey key, TValue newValue, TValue comparisonValue);
    }
}
