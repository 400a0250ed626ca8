using System.Collections.Generic;

namespace Qualefen.Collections
{
    /// <summary>
    /// Provides functionality for creation of <see cref="IObservableCollection{T}"/>.
    /// </summary>
    public class ObservableCollectionFactory : IObservableCollectionFactory
    {
        /// <summary>
        /// Creates observable collection.
        /// </summary>
        /// <returns>Instance of <see cref="IObservableCollection{T}"/>.</returns>
        public IObservableCollection<T> Create<T>()
        {
            // Each call returns a new, separate instance.
            return new ObservableCollection<T>();
        }

        /// <summary>
        /// Creates observable collection from collection.
        /// </summary>
        /// <param name="collection">Collection of type <see cref="System.Collections.Generic.IEnumerable{T}"/>.</param>
        /// <returns>Instance of <see cref="IObservableCollection{T}"/>.</returns>
        public IObservableCollection<T> Create<T>(IEnumerable<T> collection)
        {
            // The items are copied, so later changes to the source do not reach the new
            // collection.
            return new ObservableCollection<T>(collection);
        }
    }
}
