using System.Collections.Generic;

namespace Qualefen.Collections.Generic.Factories
{
    /// <summary>
    /// Provides functionality for creation of <see cref="IDictionary{TKey,TValue}"/>.
    /// </summary>
    public class DictionaryFactory : IDictionaryFactory
    {
        /// <summary>
        /// Creates dictionary.
        /// </summary>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>()
        {
            // Plain Dictionary, which is not safe for concurrent writers.
            return new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Creates dictionary from another dictionary.
        /// </summary>
        /// <param name="dictionary">The to be copied dictionary.</param>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            // A shallow copy that keeps the entries but uses the default comparer, not the
            // source's.
            return new Dictionary<TKey, TValue>(dictionary);
        }

        /// <summary>
        /// Creates dictionary initialized with the specified comparer.
        /// </summary>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>(IEqualityComparer<TKey> comparer)
        {
            // The comparer decides both key equality and hashing.
            return new Dictionary<TKey, TValue>(comparer);
        }

        /// <summary>
        /// Creates dictionary that is empty, has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the dictionary can contain.</param>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>(int capacity)
        {
            // A negative capacity throws; capacity only presizes storage and does not limit the
            // count.
            return new Dictionary<TKey, TValue>(capacity);
        }

        /// <summary>
        /// Creates dictionary from another dictionary and uses the specified comparer.
        /// </summary>
        /// <param name="dictionary">The to be copied dictionary.</param>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            // Copying with a different comparer can throw if two source keys become equal under
            // it.
            return new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        /// <summary>
        /// Creates dictionary with specified initial capacity that uses the specified comparer.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the dictionary can contain.</param>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> comparer implementation to use when comparing keys.</param>
        /// <returns>Instance of <see cref="IDictionary{TKey,TValue}"/>.</returns>
        public IDictionary<TKey, TValue> Create<TKey, TValue>(int capacity, IEqualityComparer<TKey> comparer)
        {
            // Presizes storage and sets key equality together.
            return new Dictionary<TKey, TValue>(capacity, comparer);
        }
    }
}
