using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.UI;

/// <summary>
/// Notifies clients if an element's property in a collection of elements changes.
/// </summary>
/// <typeparam name="T">The type of the element class</typeparam>
/// <typeparam name="TCollection">The type of the collection that stores these elements</typeparam>
public class DeepCollectionChangeNotificationProxy<T, TCollection>
    : CollectionChangeNotificationProxy<T, TCollection>
    , ICollectionElementChangeNotificationProxy<T, TCollection>
    where TCollection : class, IEnumerable
{
    private const int m_notifiersOversizedFactor = 2;
    /// <summary>
    /// Weak references keep this list from holding elements alive. Entries for removed elements
    /// remain until a rebuild or a full unsubscribe, while m_notifierCount counts only live
    /// subscriptions.
    /// </summary>
    private readonly List<WeakReference<INotifyPropertyChanged>> m_notifiers = new();
    private int m_notifierCount;

    #region ICollectionElementChangeNotificationProxy<T, TCollection> implementation

    /// <summary>
    /// Notifies clients if a property of an element in the collection has changed.
    /// </summary>
    public event PropertyChangedEventHandler? CollectionElementChanged;

    #endregion

    #region Protected

    /// <summary>
    /// Subscribes to changes in a collection of elements and their properties.
    /// </summary>
    protected override void SubscribeToCollection()
    {
        base.SubscribeToCollection();
        // Collection is non-null here, because the setter calls this only after assigning a
        // non-null value.
        SubscribeToElements(Collection!);
    }

    /// <summary>
    /// Unsubscribed to changes in a collection of elements and their properties.
    /// </summary>
    protected override void UnsubscribeFromCollection()
    {
        // Element handlers are removed before the collection handler, the reverse of the subscribe
        // order.
        UnsubscribeFromAllElements();
        base.UnsubscribeFromCollection();
    }

    /// <summary>
    /// Updates the element subscriptions and relays a change of the collection.
    /// </summary>
    /// <param name="sender">The collection that is raising the event</param>
    /// <param name="e">Additional event information</param>
    protected override void Collection_CollectionChanged(
        object? sender,
        [ValidatedNotNull] NotifyCollectionChangedEventArgs e)
    {
        // Assumes NewItems and OldItems are non-null for the actions that read them; a null list
        // throws in the helpers.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    SubscribeToElements(e.NewItems!);
                    break;
                }

            case NotifyCollectionChangedAction.Remove:
                {
                    UnsubscribeFromElements(e.OldItems!);
                    break;
                }

            case NotifyCollectionChangedAction.Replace:
                {
                    UnsubscribeFromElements(e.OldItems!);
                    SubscribeToElements(e.NewItems!);
                    break;
                }

            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }

            case NotifyCollectionChangedAction.Reset:
            default:
                {
                    // A Reset does not say which items changed, so all element subscriptions are
                    // dropped and rebuilt from the current contents.
                    UnsubscribeFromAllElements();
                    SubscribeToElements(Collection!);
                    break;
                }
        }

        // Relayed after the subscriptions are updated, so listeners that react to this event
        // already receive property changes from new elements.
        base.Collection_CollectionChanged(sender, e);
    }

    #endregion

    #region Private

    private void SubscribeToElements(IEnumerable elements)
    {
        ArgumentNullException.ThrowIfNull(elements, nameof(elements));

        // Checked before subscribing. When the list is rebuilt, it is refilled from the whole
        // collection, which already holds these elements, so the loop below must not add them again.
        bool isRebuilt = RebuildNotifiersIfOversized(elements);

        foreach (object? element in elements)
        {
            if (element is INotifyPropertyChanged inpc)
            {
                // An element that occurs twice is subscribed twice and relays each change twice.
                inpc.PropertyChanged += m_collection_element_PropertyChanged;

                // If we've rebuilt the collection of notifiers, then the notifier is already in the list - don't add it.
                if (!isRebuilt)
                {
                    m_notifiers.Add(new WeakReference<INotifyPropertyChanged>(inpc));
                    ++m_notifierCount;
                }
            }
        }
    }

    private bool RebuildNotifiersIfOversized(IEnumerable elements)
    {
        // Rebuild the notifiers if we're oversized, so as to garbage-collect them.
        bool isOversized = m_notifiers.Count > 2 * m_notifierCount;
        // Oversized means more list entries than twice the live count, for example 9 entries with
        // 4 live subscriptions.
        if (isOversized)
        {
            m_notifiers.Clear();
            m_notifierCount = 0;

            // Add this notifier to the notifier list.
            foreach (T element in Collection!)
            {
                if (element is INotifyPropertyChanged inpc)
                {
                    m_notifiers.Add(new WeakReference<INotifyPropertyChanged>(inpc));
                    ++m_notifierCount;
                }
            }
        }

        return isOversized;
    }

    private void UnsubscribeFromElements(
        IEnumerable elements)
    {
        ArgumentNullException.ThrowIfNull(elements, nameof(elements));

        foreach (object? element in elements)
        {
            if (element is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= m_collection_element_PropertyChanged;
                // Only the counter drops; the weak reference stays in m_notifiers, which is what
                // eventually triggers a rebuild.
                --m_notifierCount;
            }
        }
    }

    private void UnsubscribeFromAllElements()
    {
        foreach (WeakReference<INotifyPropertyChanged> notifier in m_notifiers)
        {
            // Collected elements are skipped, since they can no longer raise events.
            if (notifier.TryGetTarget(out var inpc))
            {
                inpc.PropertyChanged -= m_collection_element_PropertyChanged;
            }
        }

        m_notifiers.Clear();
        m_notifierCount = 0;
    }

    private void m_collection_element_PropertyChanged(
        object? sender,
        PropertyChangedEventArgs e)
    {
        // The sender relayed is the element, not the collection.
        CollectionElementChanged?.Invoke(sender, e);
    }

    #endregion
}

/// <summary>
/// Describes a collection that stores elements of type <typeparamref name="T"/> and notifies the client if an element's property in the collection of elements changes.
/// </summary>
/// <typeparam name="T">The type of the element class</typeparam>
public class DeepCollectionChangeNotificationProxy<T>
    : DeepCollectionChangeNotificationProxy<T, IEnumerable<T>>
    , ICollectionElementChangeNotificationProxy<T>
{ }
