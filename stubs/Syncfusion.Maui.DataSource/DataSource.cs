// Stand-in for Syncfusion.Maui.DataSource.DataSource (package not served): filters, sorts and groups
// the items that SfListView shows. Only the members the program uses, plus the internal hooks the
// SfListView stand-in reads.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.DataSource;

public class DataSource
{
    private IEnumerable? m_source;
    private readonly List<INotifyPropertyChanged> m_watchedItems = new();

    public DataSource()
    {
        SortDescriptors.CollectionChanged += (_, _) => OnChanged();
        GroupDescriptors.CollectionChanged += (_, _) => OnChanged();
    }

    /// <summary>
    /// Items for which the predicate returns false are not shown; null shows all items.
    /// </summary>
    public Predicate<object>? Filter { get; set; }

    /// <summary>
    /// AllowDataShaping filters, sorts and groups again when a property of a shown item changes.
    /// </summary>
    public LiveDataUpdateMode LiveDataUpdateMode { get; set; }

    public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new();

    public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();

    public void RefreshFilter() => OnChanged();

    /// <summary>
    /// Raised when the shaped items change.
    /// </summary>
    internal event EventHandler? Changed;

    /// <summary>
    /// The items to shape; a source that notifies of changes is shaped again on each change.
    /// </summary>
    internal IEnumerable? Source
    {
        get => m_source;
        set
        {
            if (m_source is INotifyCollectionChanged oldSource)
                oldSource.CollectionChanged -= Source_CollectionChanged;
            m_source = value;
            if (m_source is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += Source_CollectionChanged;
            OnChanged();
        }
    }

    /// <summary>
    /// The source items that pass the filter, in sort order; with a group descriptor, a list of
    /// groups in key order, each holding its items.
    /// </summary>
    internal IEnumerable GetShapedItems()
    {
        var items = m_source?.Cast<object>().Where(item => Filter?.Invoke(item) ?? true) ?? Enumerable.Empty<object>();
        IOrderedEnumerable<object>? sorted = null;
        foreach (var sortDescriptor in SortDescriptors)
        {
            var comparer = sortDescriptor.GetItemComparer();
            sorted = sorted == null
                ? (sortDescriptor.Direction == ListSortDirection.Ascending ? items.Order(comparer) : items.OrderDescending(comparer))
                : (sortDescriptor.Direction == ListSortDirection.Ascending ? sorted.ThenBy(item => item, comparer) : sorted.ThenByDescending(item => item, comparer));
        }
        var list = (sorted ?? items).ToList();
        WatchItems(list);

        var groupDescriptor = GroupDescriptors.FirstOrDefault();
        if (groupDescriptor == null)
            return list;
        return list.GroupBy(item => item.GetPropertyValue(groupDescriptor.PropertyName))
            .OrderBy(group => group.Key, Comparer<object?>.Default)
            .Select(group => new Group(group.Key, group))
            .ToList();
    }

    private void WatchItems(List<object> items)
    {
        foreach (var item in m_watchedItems)
            item.PropertyChanged -= Item_PropertyChanged;
        m_watchedItems.Clear();
        if (LiveDataUpdateMode != LiveDataUpdateMode.AllowDataShaping)
            return;
        m_watchedItems.AddRange(items.OfType<INotifyPropertyChanged>());
        foreach (var item in m_watchedItems)
            item.PropertyChanged += Item_PropertyChanged;
    }

    private void Source_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => OnChanged();

    private void Item_PropertyChanged(object? sender, PropertyChangedEventArgs e) => OnChanged();

    private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// One group of shaped items; Key is the value of the grouped property.
    /// </summary>
    internal sealed class Group : List<object>
    {
        public Group(object? key, IEnumerable<object> items) : base(items) => Key = key;

        public object? Key { get; }

        public override string ToString() => Key?.ToString() ?? string.Empty;
    }
}
