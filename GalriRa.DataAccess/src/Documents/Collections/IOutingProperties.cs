namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// Defines the contract for a collection that holds well-known outing properties.
    /// </summary>
    public interface IOutingProperties : IConcurrentSubDocumentDictionary<string, IOutingProperty>
    {
        /// <summary>
        /// Adds the provided <paramref name="outingProperty"/> to this collection if it doesn't
        /// already exist, or updates the existing entry if it does.
        /// </summary>
        /// <param name="outingProperty">The <see cref="IOutingProperty"/> instance to insert or update.</param>
        void InsertOrUpdate(IOutingProperty outingProperty);

        (bool exists, IOutingProperty<T>? outingProperty) TryGet<T>(string key);
    }
}
