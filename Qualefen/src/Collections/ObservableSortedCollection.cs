using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Qualefen.Collections
{
    /// <summary>
    /// Represents a dynamic data collection that provides notifications when items get added, removed, or when the whole list is refreshed. Safeguards that the elements added is placed at the right index.
    /// </summary>
    /// <typeparam name="T">Type of Objects that compose the collection.</typeparam>
    public class ObservableSortedCollection<T> : ObservableCollection<T>, IObservableSortedCollection<T>
    {
        /// <summary>
        /// Fixes the sort order for the whole lifetime of the collection; Add and the indexer rely
        /// on the items already being in this order.
        /// </summary>
        private readonly IComparer<T> m_comparer;

        /// <summary>
        /// Initializes a new instance of the ObservableSortedCollection class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="list">The collection from which the elements are copied.</param>
        /// <param name="comparer">Comparer used to determine the placement for elements inserted to the collection.</param>
        public ObservableSortedCollection(ICollection<T> list, IComparer<T> comparer) : base((IEnumerable<T>)list)
        {
            this.m_comparer = comparer.ThrowIfNull(nameof(comparer));
            ((List<T>)this.Items).Sort(this.m_comparer);
        }

        /// <summary>
        /// Initializes a new instance of the ObservableSortedCollection class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="list">The collection from which the elements are copied.</param>
        public ObservableSortedCollection(ICollection<T> list) : this(list, Comparer<T>.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObservableSortedCollection class.
        /// </summary>
        /// <param name="comparer">Comparer used to determine the placement for elements inserted to the collection.</param>
        public ObservableSortedCollection(IComparer<T> comparer)
        {
            this.m_comparer = comparer.ThrowIfNull(nameof(comparer));
        }

        /// <summary>
        /// Initializes a new instance of the ObservableSortedCollection class.
        /// </summary>
        public ObservableSortedCollection() : this(Comparer<T>.Default)
        {
        }

        /// <summary>
        /// Adds the specified element to this collection to a position determined by the defined comparer.
        /// </summary>
        /// <param name="item">The item to add</param>
        public new void Add(T item)
        {
            // Raises only CollectionChanged; the Count and Item[] PropertyChanged notifications
            // that the base Add sends are not raised.
            var targetIndex = FindTargetIndexOf(item);
            this.Items.Insert(targetIndex, item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, targetIndex));
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(FindTargetIndexOf(item), item);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The position to get or set the item</param>
        /// <returns>The element on the specified position.</returns>
        public new T this[int index]
        {
            get => base[index];
            set
            {
                // The target index is found before the old item is overwritten, so the old value
                // still counts in the search.
                var targetIndex = FindTargetIndexOf(value);
                base[index] = value;
                // A difference of 0 or 1 means the value already lands in order; for example,
                // replacing index 2 with a target of 3 leaves it in place.
                var positionDifference = targetIndex - index;
                if (positionDifference > 1 || positionDifference < 0)
                {
                    // Moving toward the end, the target is reduced by one because the item leaves
                    // its own slot first; a value that sorts after everything returns Count.
                    MoveItem(index, targetIndex > index ? targetIndex - 1 : targetIndex);
                }
            }
        }

        /// <summary>
        /// Method that triggers resorting of the item on the correct position.
        /// </summary>
        /// <param name="item">Item that our comparer decides on its placement.</param>
        public void OnItemMoved(T item)
        {
            int originalPosition = -1, newPosition = -1;

            for (int i = 0; i < this.Count; i++)
            {
                var compare = m_comparer.Compare(this[i], item);

                if (compare == 0)
                {
                    originalPosition = i;
                    if (newPosition != -1)
                    {
                        break;
                    }
                }
                else
                {
                    if (compare > 0)
                    {
                        if (newPosition == -1)
                        {
                            newPosition = i;
                        }

                        if (originalPosition > -1)
                        {
                            // The item leaves its own slot, so the slot ahead of the first larger
                            // element moves back by one.
                            newPosition--;
                            break;
                        }
                    }
                }
            }

            // When no element sorts after the item, it belongs at the end.
            if (newPosition == -1)
            {
                newPosition = this.Count - 1;
            }

            if (originalPosition != -1 && originalPosition != newPosition)
            {
                MoveItem(originalPosition, newPosition);
            }
        }

        private int FindTargetIndexOf(T item)
        {
            var list = (List<T>)this.Items;

            // BinarySearch gives the bitwise complement of the insertion point when nothing
            // matches, for example -3 for insertion at index 2.
            var targetIndex = list.BinarySearch(item, m_comparer);

            // For an equal element an index is returned, so duplicates go at that index and not
            // after every equal element.
            if (targetIndex < 0)
            {
                targetIndex = ~targetIndex;
            }

            return targetIndex;
        }

        void IObservableCollection<T>.Move(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
        }
    }
}
