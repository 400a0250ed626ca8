/*
 * Sort descriptor that also exposes the matching Syncfusion data-source descriptor.
 */
using Syncfusion.Maui.DataSource;

namespace GalriRa.UI.Sorting;

public interface INativeSortDescriptor : ISortDescriptor
{
    SortDescriptor SyncFusionSortDescriptor { get; }
}
