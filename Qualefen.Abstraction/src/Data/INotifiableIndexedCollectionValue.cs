using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Qualefen.Data
{
    /// <summary>
    /// Follows the item at one index of a collection as the collection changes.
    /// </summary>
    public interface INotifiableIndexedCollectionValue<TValue, TCollection> : INotifiableValue<TValue>, IDisposable
        where TCollection : class, INotifyCollectionChanged, IReadOnlyList<TValue>
    {
    }
}
