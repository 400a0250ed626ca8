/*
 * Chart contract that receives added items and markers as lists and has a call to draw.
 */
using System.Collections.Generic;

namespace GalriRa.UI.Controls;

public interface IChart
{
    public void OnChartItemsAdded(IList<ChartItem> items);


    public void OnChartMarkersAdded(IList<ChartMarker> markers);

    public void DrawChart();
}
