using System.Collections.Generic;

namespace Qualefen.Collections.Generic.Factories
{
    /// <summary>
    /// Provides functionality for creation of <see cref="IConcurrentDictionary{TKey,TValue}"/>.
    /// </summary>
    public class ConcurrentDictionaryFactory : IConcurrentDictionaryFactory
    {
        /// <summary>
        /// Creates concurrent dictionary.
        /// </summary>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>()
        {
            // The result is this library's ConcurrentDictionary type and is returned through the
            // interface it implements.
            return new ConcurrentDictionary<TKey, TValue>();
        }

        /// <summary>
        /// Creates concurrent dictionary from collection.
        /// </summary>
        /// <param name="collection">Collection of type <see cref="System.Collections.Generic.IEnumerable{T}"/>.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            // A key that repeats in the collection makes the constructor throw, so the source must
            // hold each key once.
            return new ConcurrentDictionary<TKey, TValue>(collection);
        }

        /// <summary>
        /// Creates concurrent dictionary initialized with the specified comparer.
        /// </summary>
        /// <param name="comparer">The <see cref="System.Collections.Generic.IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEqualityComparer<TKey> comparer)
        {
            // The comparer decides key equality, for example ignoring case for strings, and stays
            // fixed for the life of the dictionary.
            return new ConcurrentDictionary<TKey, TValue>(comparer);
        }

        /// <summary>
        /// Creates concurrent dictionary that contains elements copied from the specified collection with the specified comparer.
        /// </summary>
        /// <param name="collection">Collection of type <see cref="System.Collections.Generic.IEnumerable{T}"/>.</param>
        /// <param name="comparer">The <see cref="System.Collections.Generic.IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer)
        {
            // Duplicate keys are judged by the given comparer, so keys that differ only in a way
            // the comparer ignores collide.
            return new ConcurrentDictionary<TKey, TValue>(collection, comparer);
        }

        /// <summary>
        /// Creates concurrent dictionary that has the default concurrency level, has the specified initial capacity.
        /// </summary>
        /// <param name="concurrencyLevel">The estimated number of threads that will update the concurrent dictionary concurrently.</param>
        /// <param name="capacity">The initial number of elements that the concurrent dictionary can contain.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel, int capacity)
        {
            // The concurrency level must be at least 1 and the capacity must not be negative, or
            // the constructor throws.
            return new ConcurrentDictionary<TKey, TValue>(concurrencyLevel, capacity);
        }

        /// <summary>
        /// Creates concurrent dictionary that contains elements copied from the specified collection, has the default concurrency level and the specified comparer.
        /// </summary>
        /// <param name="concurrencyLevel">The estimated number of threads that will update the concurrent dictionary concurrently.</param>
        /// <param name="collection">Collection of type <see cref="System.Collections.Generic.IEnumerable{T}"/>.</param>
        /// <param name="comparer">The <see cref="System.Collections.Generic.IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel, IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer)
        {
            // No capacity is given here, so it is sized from the collection.
            return new ConcurrentDictionary<TKey, TValue>(concurrencyLevel, collection, comparer);
        }

        /// <summary>
        /// Creates empty concurrent dictionary that has the specified initial capacity, that uses the specified concurrency level and the specified comparer.
        /// </summary>
        /// <param name="concurrencyLevel">The estimated number of threads that will update the concurrent dictionary concurrently.</param>
        /// <param name="capacity">The initial number of elements that the concurrent dictionary can contain.</param>
        /// <param name="comparer">The <see cref="System.Collections.Generic.IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IConcurrentDictionary{TKey,TValue}"/>.</returns>
        public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>(int concurrencyLevel, int capacity, IEqualityComparer<TKey> comparer)
        {
            // Combines all three settings; the same range rules apply to the level and capacity.
            return new ConcurrentDictionary<TKey, TValue>(concurrencyLevel, capacity, comparer);
        }
    }
}
