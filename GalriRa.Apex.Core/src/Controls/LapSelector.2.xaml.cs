using System.Collections.Generic;
using GalriRa.Apex.Core.DataModels;

namespace GalriRa.Apex.Core.Controls;

public partial class LapSelector
{
    /// <summary>
    /// Gets the source for binding to the lap region view.
    /// </summary>
    public IEnumerable<LapItem> ItemsSource => this.Manager.LapRegionSource;
}
