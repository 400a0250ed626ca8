/*
 * Event data for a selection change: the key that raised it, plus the previous and new selections.
 * A generic subclass exposes the selections typed as T.
 */
using System;

namespace GalriRa.UI.Abstraction.Selection
{
    public class SelectionChangedEventArgs
    {
        public SelectionChangedEventArgs(
            IExclusiveKey key,
            ISelectable oldSelection,
            ISelectable newSelection)
        {
            OldSelection = oldSelection;
            NewSelection = newSelection;
            // Only the key is checked: a null key throws ArgumentNullException, while a null old
            // or new selection is accepted.
            Key = key ?? throw new ArgumentNullException(nameof(key));
        }

        public ISelectable OldSelection { get; }

        public ISelectable NewSelection { get; }

        public IExclusiveKey Key { get; }
    }

    public class SelectionChangedEventArgs<T>
        : SelectionChangedEventArgs
        where T : ISelectable
    {
        public SelectionChangedEventArgs(
            IExclusiveKey key,
            T oldSelection,
            T newSelection)
            : base(key, oldSelection, newSelection)
        {
            // Keeps the typed values in their own properties, which hide the base ones; the base
            // properties hold the same objects seen as ISelectable.
            OldSelection = oldSelection;
            NewSelection = newSelection;
        }

        public new T OldSelection { get; }

        public new T NewSelection { get; }
    }
}
