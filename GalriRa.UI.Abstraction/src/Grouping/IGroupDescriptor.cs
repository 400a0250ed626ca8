/*
 * Describes grouping by the value of one named property.
 */
namespace GalriRa.UI.Grouping
{
    public interface IGroupDescriptor
    {
        string PropertyName { get; }
    }
}
