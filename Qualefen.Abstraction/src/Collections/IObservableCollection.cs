using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Qualefen.Collections
{
    /// <summary>
    ///     Interface for an observable collection which extends the standard list.
    /// </summary>
    /// <typeparam name="T">The item type.</typeparam>
    public interface IObservableCollection<T> : IList<T>, IReadOnlyObservableCollection<T>, IList, INotifyCollectionChanged,
        INotifyPropertyChanged
    {
        /// <inheritdoc cref="System.Collections.Generic.ICollection&lt;T&gt;.Count"/>
        new T this[int index] { get; set; }
        new int Count { get; }
        /// <inheritdoc cref="System.Collections.Generic.ICollection&lt;T&gt;.IsReadOnly"/>
        new bool IsReadOnly { get; }

        /// <inheritdoc />
        new void Clear();
        /// <inheritdoc />
        new void RemoveAt(int index);
        /// <summary>
        ///     Moves the item at the given index to a new index.
        /// </summary>
        void Move(int oldIndex, int newIndex);
    }
}
