using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;

namespace Qualefen.Collections
{
    /// <summary>
    /// Represents a dynamic data collection that provides notifications when items get added, removed, or when the whole list is refreshed and makes it usable
    /// in a concurrent manner.
    /// </summary>
    /// <typeparam name="T">Type of Objects that compose the collection.</typeparam>
    public class ConcurrentObservableCollection<T> : ObservableCollection<T>, IConcurrentObservableCollection<T>
    {
        /// <summary>
        /// Guards every write made through this class, so the hidden base members are only
        /// serialized when called through these methods or the IList forms below.
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Initializes a new instance of the ConcurrentObservableCollection class.
        /// </summary>
        public ConcurrentObservableCollection()
        {
        }

        /// <summary>
        /// Get or set item at the specified index.
        /// </summary>
        /// <param name="index">The position that we are accessing.</param>
        /// <returns>Item on the specified position.</returns>
        public new T this[int index]
        {
            // Reads take no lock, so a reader can observe the list between two locked writes.
            get => base[index];
            set
            {
                lock (this.m_lock)
                {
                    base[index] = value;
                }
            }
        }

        /// <summary>
        /// Add item in a thread safe manner.
        /// </summary>
        /// <param name="item">Object to add.</param>
        public new void Add(T item)
        {
            // Null items are rejected here even when T allows null, which the base collection
            // would accept.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            lock (this.m_lock)
            {
                base.Add(item);
            }
        }

        /// <summary>
        /// Add element to collection at specified position in a thread safe manner.
        /// </summary>
        /// <param name="index">Position where should be element placed.</param>
        /// <param name="item">Item to add.</param>
        public new void Insert(int index, T item)
        {
            // The range is checked before the lock is taken, so another thread can change Count
            // between the check and the insert.
            if (index < 0 || index > this.Count)
            {
                throw new ArgumentOutOfRangeException($"{nameof(index)} must be at least 0 and no greater than {this.Count}.");
            }

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // The base Insert raises CollectionChanged while this lock is held, so a handler that
            // writes back from another thread waits until the handler returns.
            lock (this.m_lock)
            {
                base.Insert(index, item);
            }
        }

        /// <summary>
        /// Remove element from collection in a thread safe manner.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        /// <returns>True if item was successfully removed from the collection, otherwise false.</returns>
        public new bool Remove(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            bool removed = false;

            lock (this.m_lock)
            {
                removed = base.Remove(item);
            }

            return removed;
        }

        /// <summary>
        /// Remove element from collection from specified position in a thread safe manner.
        /// </summary>
        /// <param name="index">Position from where we remove element.</param>
        public new void RemoveAt(int index)
        {
            // Valid indexes run from 0 to Count - 1; an empty collection rejects every index.
            if (index < 0 || index >= this.Count)
            {
                throw new ArgumentOutOfRangeException($"{nameof(index)} must be at least 0 and no greater than {this.Count - 1}.");
            }

            lock (this.m_lock)
            {
                base.RemoveAt(index);
            }
        }

        /// <summary>
        /// Determines whether an element is in the ConcurrentObservableCollection in a thread safe manner.
        /// </summary>
        /// <param name="item">Item to check.</param>
        /// <returns>True if item is in collection, otherwise false.</returns>
        public new bool Contains(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            bool contains = false;

            lock (this.m_lock)
            {
                contains = base.Contains(item);
            }

            return contains;
        }

        /// <summary>
        /// Remove all elements from collection in a thread safe manner.
        /// </summary>
        public new void Clear()
        {
            lock (this.m_lock)
            {
                base.Clear();
            }
        }

        #region IList Implementation

        /// <summary>
        /// Explicit IList members send non-generic callers through the locked methods instead of
        /// the unlocked base ones.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Values of another type fail with NotSupportedException rather than the
            // ArgumentException the base class throws.
            if (!(value is T typedValue))
            {
                throw new NotSupportedException($"{nameof(value)} is not of type {typeof(T).Name}.");
            }

            int position = -1;

            // The lock is re-entrant for the same thread, so the nested lock in Add succeeds and
            // Count - 1 still points at the item that was just added.
            lock (this.m_lock)
            {
                Add(typedValue);

                position = this.Count - 1;
            }

            return position;
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            // A null value fails the type test, so null reports NotSupportedException here rather
            // than ArgumentNullException.
            if (!(value is T typedValue))
            {
                throw new NotSupportedException($"{nameof(value)} is not of type {typeof(T).Name}.");
            }

            this.Insert(index, typedValue);
        }

        void System.Collections.IList.Remove(object value)
        {
            if (!(value is T typedValue))
            {
                throw new NotSupportedException($"{nameof(value)} is not of type {typeof(T).Name}.");
            }

            Remove(typedValue);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        bool System.Collections.IList.Contains(object value)
        {
            if (!(value is T typedValue))
            {
                throw new NotSupportedException($"{nameof(value)} is not of type {typeof(T).Name}.");
            }

            return Contains(typedValue);
        }

        void System.Collections.IList.Clear()
        {
            Clear();
        }

        /// <summary>
        /// Move goes through the base implementation and takes no lock.
        /// </summary>
        void IObservableCollection<T>.Move(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
        }

        #endregion
    }
}
