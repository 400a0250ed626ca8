// Stand-in for Syncfusion.Maui.DataSource.SortDescriptor (package not served): sorts by a property
// of the items, or by a comparer of the items when no property is named.
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.DataSource;

public class SortDescriptor
{
    public SortDescriptor()
    {
    }

    public SortDescriptor(string propertyName, ListSortDirection direction)
    {
        PropertyName = propertyName;
        Direction = direction;
    }

    public string? PropertyName { get; set; }

    public ListSortDirection Direction { get; set; }

    /// <summary>
    /// Compares the property values, or the items themselves when PropertyName is not set.
    /// </summary>
    public IComparer<object>? Comparer { get; set; }

    internal IComparer<object> GetItemComparer()
    {
        var comparer = Comparer ?? Comparer<object>.Default;
        return string.IsNullOrEmpty(PropertyName)
            ? comparer
            : Comparer<object>.Create((x, y) => comparer.Compare(x.GetPropertyValue(PropertyName)!, y.GetPropertyValue(PropertyName)!));
    }
}
