/*
 * Sort descriptor that orders by a named property, which can be changed.
 */
namespace GalriRa.UI.Sorting
{
    public interface IPropertySortDescriptor
        : ISortDescriptor
    {
        string PropertyName { get; set; }
    }
}
