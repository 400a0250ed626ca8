/*
 * Tracks one current selection among ISelectable items and raises an event when it changes. The
 * generic form adds typed access, clearing, and registering or unregistering members.
 */
using System;

namespace GalriRa.UI.Abstraction.Selection
{
    public interface IExclusiveKey
    {
        ISelectable CurrentSelection { get; }

        void UpdateSelection(ISelectable selection);

        event EventHandler<SelectionChangedEventArgs> SelectionChangedEvent;
    }

    public interface IExclusiveKey<T>
        : IExclusiveKey
        where T : ISelectable
    {
        /// <summary>
        /// Re-declares CurrentSelection typed as T, while the untyped property stays reachable
        /// through IExclusiveKey.
        /// </summary>
        new T CurrentSelection { get; }

        event EventHandler<SelectionChangedEventArgs<T>> TypedSelectionChangedEvent;

        void ClearSelection();

        bool RegisterSelectable(T selectable);

        bool UnregisterSelectable(T selectable);
    }
}
