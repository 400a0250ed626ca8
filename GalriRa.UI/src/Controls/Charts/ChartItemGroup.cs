using System.Collections.ObjectModel;

namespace GalriRa.UI.Controls;

/// <summary>
/// The items of a chart; the chart is told whenever the items change.
/// </summary>
public class ChartItemGroup
{
    public ChartItemGroup()
    {
        var items = new ObservableCollection<ChartItem>();
        items.CollectionChanged += (_, _) => Parent?.OnChartItemsAdded(Items);
        Items = items;
    }

    public IList<ChartItem> Items { get; }

    public IChart? Parent { get; set; }
}
