using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Abstraction.Selection;
using SelectionChangedEventArgs = GalriRa.UI.Abstraction.Selection.SelectionChangedEventArgs;

namespace GalriRa.UI.Selection;

/// <inheritdoc cref="IExclusiveKey{T}"/>
public class ExclusiveKey<T> : IExclusiveKey<T> where T : class, ISelectable
{
    /// <summary>
    /// Registration order is kept; only the first registered item is auto-selected.
    /// </summary>
    private readonly List<ISelectable> m_selectables;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExclusiveKey{T}"/> class.
    /// </summary>
    /// <remarks>
    /// New instances should only be created by Autofac.
    /// </remarks>
    [Obsolete("This class should be instantiated via AutoFac.")]
    public ExclusiveKey()
    {
        m_selectables = new List<ISelectable>();
    }

    /// <inheritdoc/>
    public T CurrentSelection { get; private set; }

    /// <inheritdoc/>
    ISelectable IExclusiveKey.CurrentSelection => CurrentSelection;

    /// <inheritdoc/>
    public event EventHandler<SelectionChangedEventArgs> SelectionChangedEvent;

    /// <inheritdoc/>
    public event EventHandler<SelectionChangedEventArgs<T>> TypedSelectionChangedEvent;

    /// <inheritdoc/>
    public bool RegisterSelectable(T selectable)
    {
        // Registering the same item twice is a no-op and returns false.
        ArgumentNullException.ThrowIfNull(selectable, nameof(selectable));
        bool registered = false;

        // Register only a new selectable.
        if (!m_selectables.Contains(selectable))
        {
            m_selectables.Add(selectable);
            // If this is the first ever registered selectable,
            // it will be treated as being selected.
            if (m_selectables.Count == 1)
                UpdateSelection(selectable);

            registered = true;
        }

        return registered;
    }

    /// <inheritdoc/>
    public bool UnregisterSelectable(T selectable)
    {
        if (selectable != null)
        {
            // Unregistering an item never registered returns false and leaves the selection
            // untouched.
            bool removed = m_selectables.Remove(selectable);
            // If the selectable is currently being selected,
            // remove the current selection, because the selectable cannot be selected anymore.
            if (CurrentSelection == selectable && removed)
                ClearSelection();

            return removed;
        }

        return false;
    }

    /// <inheritdoc/>
    public void UpdateSelection(ISelectable selection)
    {
        // Only registered items may be selected; otherwise InvalidOperationException is thrown.
        // The cast assumes registered items are T, which RegisterSelectable guarantees.
        ArgumentNullException.ThrowIfNull(selection, nameof(selection));
        if (m_selectables.Contains(selection))
        {
            T newSelection = (T)selection;
            // Reselecting the current item raises no event and calls neither Select nor Deselect.
            if (CurrentSelection != newSelection)
            {
                T oldSelection = CurrentSelection;
                // The old item is deselected before the new one is selected, and CurrentSelection
                // is updated before handlers run, so they see the new state.
                oldSelection?.Deselect(this);
                newSelection.Select(this);
                CurrentSelection = newSelection;
                OnSelectionChanged(oldSelection, newSelection);
            }
        }
        else
        {
            throw new InvalidOperationException("selection must be registered with this key");
        }
    }

    /// <inheritdoc/>
    public void ClearSelection()
    {
        if (CurrentSelection != null)
        {
            T currentSelection = CurrentSelection;
            currentSelection.Deselect(this);
            CurrentSelection = null;
            OnSelectionChanged(currentSelection, null);
        }
    }

    /// <summary>
    /// One args instance is raised through both the untyped and the typed event, untyped first.
    /// </summary>
    private void OnSelectionChanged(T oldSelection, T newSelection)
    {
        var args = new SelectionChangedEventArgs<T>(this, oldSelection, newSelection);
        SelectionChangedEvent?.Invoke(this, args);
        TypedSelectionChangedEvent?.Invoke(this, args);
    }
}
