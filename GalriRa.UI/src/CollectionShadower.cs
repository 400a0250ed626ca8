using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Extensions;

namespace GalriRa.UI;

/// <summary>
/// Maps a collection to a dictionary of related objects.
/// </summary>
/// <typeparam name="TSource">Type of the source element</typeparam>
/// <typeparam name="TResult">Type of the result element</typeparam>
public class CollectionShadower<TSource, TResult> : ICollectionShadower<TSource, TResult> where TSource : class
{
    /// <summary>
    /// Keyed with the comparer passed to the constructor. With the default comparer, distinct
    /// sources that compare equal share one entry.
    /// </summary>
    private readonly Dictionary<TSource, TResult> m_results;
    private readonly Func<TSource, TResult> m_elementAdded;
    private readonly Action<TSource, TResult> m_elementRemoved;
    private readonly Action<TSource, TResult, string>? m_elementChanged;

    private CollectionShadower(Dictionary<TSource, TResult> results, Func<TSource, TResult> elementAdded, Action<TSource, TResult> elementRemoved, Action<TSource, TResult, string>? elementChanged)
    {
        m_results = results;
        m_elementAdded = elementAdded;
        m_elementRemoved = elementRemoved;
        m_elementChanged = elementChanged;
    }

    #region Public

    /// <summary>
    /// Initializes this instance with the specified callbacks.
    /// </summary>
    /// <param name="elementAdded">Function to call when an element is added to the source collection</param>
    /// <param name="elementRemoved">Function to call when an element is removed from the source collection</param>
    /// <param name="elementChanged">Function to call when an element in the source collection changes</param>
    /// <param name="comparer">Optional comparer for the source elements</param>
    public CollectionShadower(
        Func<TSource, TResult> elementAdded, 
        Action<TSource, TResult> elementRemoved, 
        Action<TSource, TResult, string>? elementChanged,
        IEqualityComparer<TSource>? comparer = default)
        : this(
            new Dictionary<TSource, TResult>(comparer),
            elementAdded,
            elementRemoved, 
            elementChanged)
    { }

    /// <summary>
    /// Initializes this instance with the specified callbacks.
    /// </summary>
    /// <param name="elementAdded">Function to call when an element is added to the source collection</param>
    /// <param name="elementRemoved">Function to call when an element is removed from the source collection</param>
    /// <param name="comparer">Optional comparer for the source elements</param>
    public CollectionShadower(
        Func<TSource, TResult> elementAdded,
        Action<TSource, TResult> elementRemoved,
        IEqualityComparer<TSource>? comparer = default)
        : this(
            new Dictionary<TSource, TResult>(comparer),
            elementAdded,
            elementRemoved,
            default)
    { }
    /// <summary>
    /// Handler for the source collection's CollectionChanged event; keeps m_results in step with
    /// the source's membership.
    /// </summary>
    public void CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        e.ThrowIfNull();

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (e.NewItems != null)
                {
                    // OfType drops nulls and items of other types. The result is copied into an
                    // array before any callback runs.
                    AddElements([.. e.NewItems.OfType<TSource>()]);
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems != null)
                {
                    RemoveElements([.. e.OldItems.OfType<TSource>()]);
                }

                break;
            // A replace is handled as a removal followed by an addition, so the removed callback
            // for the old item runs before the added callback for the new one.
            case NotifyCollectionChangedAction.Replace:
                if (e.OldItems != null)
                {
                    RemoveElements([.. e.OldItems.OfType<TSource>()]);
                }

                if (e.NewItems != null)
                {
                    AddElements([.. e.NewItems.OfType<TSource>()]);
                }

                break;
            case NotifyCollectionChangedAction.Move:
                // A move does not change membership, so no results change.
                break;
            case NotifyCollectionChangedAction.Reset:
            default:
                // A Reset carries no items, so the shadow is rebuilt from the sender. If the
                // sender is not an IEnumerable<TSource>, the shadow stays empty.
                ClearElements();

                if (sender is IEnumerable<TSource> values)
                {
                    AddElements([.. values]);
                }

                break;
        }
    }
    #endregion

    #region Private members

    private void AddElements(IEnumerable<TSource> sources)
    {
        foreach (TSource source in sources)
        {
            // The indexer overwrites. A source already present gets a fresh result, and
            // elementRemoved is not called for the result it replaces.
            m_results[source] = m_elementAdded(source);
        }
    }

    private void RemoveElements(IEnumerable<TSource> sources)
    {
        foreach (TSource source in sources)
        {
            // elementRemoved is skipped for sources that were never tracked and for null results.
            if (Remove(m_results, source, out var result) && result != null)
            {
                m_elementRemoved(source, result);
            }
        }
    }

    private static bool Remove(Dictionary<TSource, TResult> dictionary, TSource key, [MaybeNullWhen(false)] out TResult value)
    {
        bool isFound = dictionary.TryGetValue(key, out value);
        if (isFound)
        {
            dictionary.Remove(key);
        }

        return isFound;
    }

    private void ClearElements()
    {
        // Unlike RemoveElements, this calls elementRemoved for every entry, including null
        // results. Callbacks must not change m_results while it is being enumerated.
        foreach (var (key, value) in m_results)
        {
            m_elementRemoved(key, value);
        }

        m_results.Clear();
    }

    /// <summary>
    /// Handler for an element's PropertyChanged. The sender must be a TSource, or the cast throws.
    /// Events from untracked elements are ignored, as is everything when no change callback was
    /// given.
    /// </summary>
    public void CollectionElementChanged(object? sender, PropertyChangedEventArgs e)
    {
        e.ThrowIfNull();

        var element = (TSource) sender!;
        if (m_elementChanged != null && m_results.TryGetValue(element, out var view))
        {
            m_elementChanged(element, view, e.PropertyName!);
        }
    }

    #endregion
}
