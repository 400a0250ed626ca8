/*
 * Two handlers whose signatures match collection-changed and element property-changed events, for
 * reacting to changes in a collection of TSource.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace GalriRa.UI;

public interface ICollectionShadower<TSource, TResult> where TSource : class
{
    void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    void CollectionElementChanged(object sender, PropertyChangedEventArgs e);
}
