namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// An outing's event groups, keyed by tag.
    /// </summary>
    public interface IEventGroups : IConcurrentSubDocumentDictionary<string, IEventGroup>
    {
    }
}
