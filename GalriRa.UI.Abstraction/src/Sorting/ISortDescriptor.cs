namespace GalriRa.UI.Sorting
{
    /// <summary>
    /// Marks a description of how a list is sorted, by property or by comparer.
    /// </summary>
    public interface ISortDescriptor
    {
    }
}
