/*
 * Declares a factory for observable sorted collections, created empty or from an existing
 * collection, with or without a custom IComparer for ordering.
 */
using System.Collections.Generic;

namespace Qualefen.Collections
{
    public interface IObservableSortedCollectionFactory
    {
        IObservableSortedCollection<T> Create<T>();
        IObservableSortedCollection<T> Create<T>(ICollection<T> collection);
        IObservableSortedCollection<T> Create<T>(ICollection<T> collection, IComparer<T> comparer);
        IObservableSortedCollection<T> Create<T>(IComparer<T> comparer);
    }
}
