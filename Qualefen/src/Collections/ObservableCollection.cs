using System.Collections.Generic;

namespace Qualefen.Collections
{
    /// <summary>
    /// Collection that inherits from ObservableCollection and provides Move method.
    /// </summary>
    /// <typeparam name="T">Type of Objects that compose the collection.</typeparam>
    public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, IObservableCollection<T>
    {
        /// <summary>
        /// Initializes a new instance of the ObservableCollection class.
        /// </summary>
        public ObservableCollection() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObservableCollection class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="collection">The collection from which the elements are copied.</param>
        public ObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the System.Collections.Generic.ICollection{T} is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Exposes the base Move through the interface without adding any behaviour.
        /// </summary>
        void IObservableCollection<T>.Move(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
        }
    }
}
