using System.Collections.ObjectModel;

namespace GalriRa.UI.Controls;

/// <summary>
/// The markers of a chart; the chart is told whenever the markers change.
/// </summary>
public class ChartMarkerGroup
{
    public ChartMarkerGroup()
    {
        var markers = new ObservableCollection<ChartMarker>();
        markers.CollectionChanged += (_, _) => Parent?.OnChartMarkersAdded(Markers);
        Markers = markers;
    }

    public IList<ChartMarker> Markers { get; }

    public IChart? Parent { get; set; }
}
