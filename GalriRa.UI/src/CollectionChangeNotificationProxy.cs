using System.Collections;
using System.Collections.Specialized;

namespace GalriRa.UI;

/// <summary>
/// Notifies clients if a collection of elements changes.
/// </summary>
/// <typeparam name="T">The type of the elements</typeparam>
/// <typeparam name="TCollection">The type of the collection that stores these elements</typeparam>
public class CollectionChangeNotificationProxy<T, TCollection>
    : ICollectionChangeNotificationProxy<T, TCollection>
    where TCollection : class, IEnumerable
{
    private TCollection? m_collection;

    /// <summary>
    /// Frees resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unsubscribes from the current collection and raises a final Reset whose sender is
            // null.
            Collection = default;
        }
    }

    #region CollectionChangeNotificationProxy implementation

    /// <summary>
    /// Gets/sets the collection of elements to monitor.
    /// </summary>
    public TCollection? Collection
    {
        get => m_collection;

        set
        {
            // TCollection is a reference type, so this compares references. Assigning the same
            // collection again neither resubscribes nor raises Reset.
            if (m_collection != value)
            {
                if (m_collection != null)
                {
                    // This must run before the field is replaced, because
                    // UnsubscribeFromCollection reads Collection and has to see the old
                    // collection.
                    UnsubscribeFromCollection();
                }

                m_collection = value;

                if (m_collection != null)
                {
                    // Runs after the assignment so that SubscribeToCollection sees the new
                    // collection.
                    SubscribeToCollection();
                }

                // Reset is raised on every change, including to null, with the new collection as
                // sender. Listeners must therefore re-read the whole collection.
                CollectionChanged?.Invoke(
                    m_collection,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }

    /// <summary>
    /// Notifies listeners if the collection of elements has changed.
    /// </summary>
    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    #endregion

    #region Private members

    /// <summary>
    /// Subscribes to changes in a collection of elements.
    /// </summary>
    protected virtual void SubscribeToCollection()
    {
        // A collection that does not implement INotifyCollectionChanged is still held, but no
        // later changes to it are reported.
        if (Collection is INotifyCollectionChanged icc)
        {
            icc.CollectionChanged += Collection_CollectionChanged;
        }
    }

    /// <summary>
    /// Unsubscribes to changes in a collection of elements.
    /// </summary>
    protected virtual void UnsubscribeFromCollection()
    {
        if (Collection is INotifyCollectionChanged icc)
        {
            icc.CollectionChanged -= Collection_CollectionChanged;
        }
    }

    /// <summary>
    /// Raises the <see cref="CollectionChanged"/> event explicitly.
    /// </summary>
    /// <param name="sender">The element or collection that is raising the event</param>
    /// <param name="e">Additional event information</param>
    protected virtual void Collection_CollectionChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e) =>
        CollectionChanged?.Invoke(sender, e);

    #endregion
}

/// <summary>
/// Notifies clients if a collection of items of type <typeparamref name="T"/> changes.
/// </summary>
/// <typeparam name="T">The type of the elements in the collection</typeparam>
public class CollectionChangeNotificationProxy<T> 
    : CollectionChangeNotificationProxy<T, IEnumerable<T>>
    , ICollectionChangeNotificationProxy<T>
{ }
