/*
 * Sort direction: ascending or descending.
 */
namespace GalriRa.UI.Sorting
{
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
