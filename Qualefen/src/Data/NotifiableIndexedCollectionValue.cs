using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Qualefen.Data
{
    /// <summary>
    /// Provides a notifiable value that reflects an indexed item in a collection.
    /// </summary>
    /// <typeparam name="TValue">The type of value.</typeparam>
    /// <typeparam name="TCollection">The type of the collection.</typeparam>
    public class NotifiableIndexedCollectionValue<TValue, TCollection> : NotifiableValue<TValue>, INotifiableIndexedCollectionValue<TValue, TCollection>
        where TCollection : class, INotifyCollectionChanged, IReadOnlyList<TValue>
    {
        /// <summary>
        /// The handler on this collection keeps this object reachable as long as the collection
        /// lives, until Dispose detaches it.
        /// </summary>
        private readonly TCollection m_collection;
        private readonly int m_index;
        private bool m_isDisposed;

        /// <summary>
        /// Initialises a new instance of the <see cref="NotifiableIndexedCollectionValue{TValue, TCollection}"/> class.
        /// </summary>
        /// <param name="collection">The collection whose value is to be represented.</param>
        /// <param name="index">The index of the value in <c>collection</c></param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <see langword="null" />.</exception>
        public NotifiableIndexedCollectionValue(TCollection collection, int index)
        {
            m_collection = collection ?? throw new ArgumentNullException(nameof(collection));

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Must be zero or greater.");
            }

            m_index = index;

            // An index at or past the end is allowed. The value then stays default until an item
            // at that index appears.
            if (m_collection.Count > m_index)
            {
                this.Value = m_collection[m_index];
            }

            // The handler is attached last, so no change event can be handled before the
            // collection and index are set.
            m_collection.CollectionChanged += m_collection_CollectionChanged;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources allocated by this object and, optionally, its managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls detach the handler only once. A call with disposing false does
            // nothing.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;
                m_collection.CollectionChanged -= m_collection_CollectionChanged;
            }
        }

        private void m_collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool changed;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    changed = e.NewStartingIndex > m_index;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    changed = e.OldStartingIndex > m_index;
                    break;
                case NotifyCollectionChangedAction.Replace:
                    changed = e.OldStartingIndex > m_index || e.OldStartingIndex + e.OldItems.Count < m_index;
                    break;
                case NotifyCollectionChangedAction.Move:
                    changed = (e.OldStartingIndex > m_index && e.NewStartingIndex > m_index) || (e.OldStartingIndex < m_index && e.NewStartingIndex < m_index && e.OldStartingIndex + e.OldItems.Count < m_index);
                    break;
                case NotifyCollectionChangedAction.Reset:
                default:
                    changed = false;
                    break;
            }

            // The value is re-read from the collection whenever changed is false. A Reset always
            // re-reads. Past the end of the collection, the value falls back to default.
            if (!changed)
            {
                this.Value = m_collection.Count <= m_index ? default : m_collection[m_index];
            }
        }
    }
}
