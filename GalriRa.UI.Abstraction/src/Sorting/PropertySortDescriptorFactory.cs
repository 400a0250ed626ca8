/*
 * Delegate creating a property sort descriptor, ascending unless told otherwise.
 */
namespace GalriRa.UI.Sorting
{
    public delegate IPropertySortDescriptor PropertySortDescriptorFactory(
        string propertyName, SortOrder sortOrder = SortOrder.Ascending
    );
}
