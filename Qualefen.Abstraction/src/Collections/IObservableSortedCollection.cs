using System.Collections.Generic;

namespace Qualefen.Collections
{
    /// <summary>
    /// Observable collection kept in sorted order; an item whose sort key changes must be reported
    /// through OnItemMoved so its position can be restored.
    /// </summary>
    public interface IObservableSortedCollection<T> : IObservableCollection<T>
    {
        /// <inheritdoc cref="System.Collections.Generic.IList&lt;T&gt;.this[int index]"/>
        new T this[int index] { get; set; }

        /// <summary>
        ///     To be called after the given item has changed in a way that might break the underpinning sorting order of
        ///     collection. Raises an IndexedPropertyChanged event with the index of the moved item to enable data-binding
        ///     sorting.
        /// </summary>
        /// <param name="item">The item that has moved.</param>
        void OnItemMoved(T item);
    }
}
