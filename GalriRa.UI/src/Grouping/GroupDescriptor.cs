/*
 * Wraps a Syncfusion GroupDescriptor built from a non-blank property name. PropertyName reads back
 * from that wrapped object, which code in this assembly can reach directly.
 */
using Qualefen.Extensions;

namespace GalriRa.UI.Grouping;

public class GroupDescriptor : IGroupDescriptor
{
    public GroupDescriptor(string propertyName)
    {
        propertyName.ThrowIfNullOrWhiteSpace();

        SyncfusionGroupDescriptor = new Syncfusion.Maui.DataSource.GroupDescriptor(propertyName);
    }

    
    internal Syncfusion.Maui.DataSource.GroupDescriptor SyncfusionGroupDescriptor { get; }

    public string PropertyName => SyncfusionGroupDescriptor.PropertyName;    
}
