using System;
using System.Collections;
using System.Collections.Specialized;

namespace GalriRa.UI;

/// <summary>
/// Raises collection change events on behalf of the wrapped collection, which is constrained to a
/// reference type that can be enumerated.
/// </summary>
public interface ICollectionChangeNotificationProxy<T, TCollection> : IDisposable, INotifyCollectionChanged
    where TCollection : class, IEnumerable
{
    TCollection Collection { get; set; }
}

/// <summary>
/// Raises collection change events on behalf of a wrapped sequence of <typeparamref name="T"/>.
/// </summary>
public interface ICollectionChangeNotificationProxy<T> : ICollectionChangeNotificationProxy<T, IEnumerable<T>>
{
}
