/*
 * Wraps a Syncfusion SortDescriptor for one property, ascending by default. The order is
 * translated through SortOrderExtensions, which throws for unmapped values.
 */
using Qualefen.Extensions;
using Syncfusion.Maui.DataSource;

namespace GalriRa.UI.Sorting;

public class PropertySortDescriptor : IPropertySortDescriptor
{
    public PropertySortDescriptor(string propertyName, SortOrder sortOrder = SortOrder.Ascending)
    {
        propertyName.ThrowIfNullOrWhiteSpace();

        SyncFusionSortDescriptor = new Syncfusion.Maui.DataSource.SortDescriptor(propertyName, sortOrder.ToSyncFusion());
    }    

    public string PropertyName
    {
        get => SyncFusionSortDescriptor.PropertyName;
        set
        {
            // Writes through only when the name differs, so setting the same value leaves the
            // wrapped descriptor untouched.
            if(SyncFusionSortDescriptor.PropertyName != value)
            {
                SyncFusionSortDescriptor.PropertyName = value;
            }
        }
    }

    public SortDescriptor SyncFusionSortDescriptor { get; }
}
