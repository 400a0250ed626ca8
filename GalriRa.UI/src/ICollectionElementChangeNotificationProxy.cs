using System;
using System.Collections;
using System.ComponentModel;

namespace GalriRa.UI;

/// <summary>
/// Reports property changes of elements inside the collection through one event; disposing ends
/// that reporting.
/// </summary>
public interface ICollectionElementChangeNotificationProxy<T, TCollection> : IDisposable
    where TCollection : class, IEnumerable
{
    event PropertyChangedEventHandler? CollectionElementChanged;
    TCollection? Collection { get; }
}

/// <summary>
/// Reports property changes of the elements of a wrapped sequence of <typeparamref name="T"/>.
/// </summary>
public interface ICollectionElementChangeNotificationProxy<T> : ICollectionElementChangeNotificationProxy<T, IEnumerable<T>>
{
}
