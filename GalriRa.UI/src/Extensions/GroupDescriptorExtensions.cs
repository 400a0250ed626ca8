/*
 * Unwraps the Syncfusion descriptor held inside this library's GroupDescriptor. A null argument
 * throws, and any other IGroupDescriptor implementation yields null.
 */
using GalriRa.UI.Grouping;
using Qualefen.Extensions;
using Syncfusion.Maui.DataSource;

namespace GalriRa.UI.Extensions;

public static class GroupDescriptorExtensions
{
    public static Syncfusion.Maui.DataSource.GroupDescriptor? ConvertToSyncFusion(this IGroupDescriptor groupDescriptor)
    {
        groupDescriptor.ThrowIfNull();

        return groupDescriptor is not Grouping.GroupDescriptor converted
            ? null
            : converted.SyncfusionGroupDescriptor;
    }
}
