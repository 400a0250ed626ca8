/*
 * Creates observable collections, either empty or filled from an existing sequence.
 */
using System.Collections.Generic;

namespace Qualefen.Collections
{
    public interface IObservableCollectionFactory
    {
        IObservableCollection<T> Create<T>();
        IObservableCollection<T> Create<T>(IEnumerable<T> collection);
    }
}
