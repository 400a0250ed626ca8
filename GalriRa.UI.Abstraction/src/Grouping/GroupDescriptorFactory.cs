/*
 * Delegate creating a group descriptor for the named property.
 */
namespace GalriRa.UI.Grouping
{
    public delegate IGroupDescriptor GroupDescriptorFactory(string propertyName);
}
