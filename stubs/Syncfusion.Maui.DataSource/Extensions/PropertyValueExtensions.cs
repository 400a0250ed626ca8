// Part of the Syncfusion.Maui.DataSource stand-in (package not served): reads an item's property
// by name for sorting and grouping.
namespace Syncfusion.Maui.DataSource.Extensions;

internal static class PropertyValueExtensions
{
    /// <summary>
    /// Null when the item has no readable public property of that name.
    /// </summary>
    internal static object? GetPropertyValue(this object? item, string? propertyName)
    {
        if (item == null || string.IsNullOrEmpty(propertyName))
            return item;
        return item.GetType().GetProperty(propertyName)?.GetValue(item);
    }
}
