using System.Collections.Generic;

namespace Qualefen.Collections
{
    /// <summary>
    /// Provides functionality for creation of <see cref="IObservableSortedCollection{T}"/>.
    /// </summary>
    public class ObservableSortedCollectionFactory : IObservableSortedCollectionFactory
    {
        /// <summary>
        /// Creates observable sorted collection upon specified comparer and from collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="collection">The collection from which the elements are copied to the collection being created.</param>
        /// <returns>Instance of <see cref="IObservableSortedCollection{T}"/>.</returns>
        public IObservableSortedCollection<T> Create<T>(ICollection<T> collection, IComparer<T> comparer)
        {
            return new ObservableSortedCollection<T>(collection, comparer);
        }

        /// <summary>
        /// Creates observable sorted collection from collection contents.
        /// </summary>
        /// <param name="collection">The collection from which the elements are copied to the collection being created.</param>
        /// <returns>Instance of <see cref="IObservableSortedCollection{T}"/>.</returns>
        public IObservableSortedCollection<T> Create<T>(ICollection<T> collection)
        {
            // Sorts with Comparer<T>.Default, which throws when items are compared if T is not
            // comparable.
            return new ObservableSortedCollection<T>(collection);
        }

        /// <summary>
        /// Creates observable sorted collection upon specified comparer.
        /// </summary>
        /// <param name="comparer">Comparer used to determine the placement for elements inserted to the collection.</param>
        /// <returns>Instance of <see cref="IObservableSortedCollection{T}"/>.</returns>
        public IObservableSortedCollection<T> Create<T>(IComparer<T> comparer)
        {
            // Starts empty, so the list begins sorted and Add keeps it sorted.
            return new ObservableSortedCollection<T>(comparer);
        }

        /// <summary>
        /// Creates observable sorted collection.
        /// </summary>
        /// <returns>Instance of <see cref="IObservableSortedCollection{T}"/>.</returns>
        public IObservableSortedCollection<T> Create<T>()
        {
            // Starts empty and uses Comparer<T>.Default.
            return new ObservableSortedCollection<T>();
        }
    }
}
