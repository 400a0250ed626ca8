/*
 * Contract for creating indexes on a local document collection when they do not yet exist.
 */
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.LocalStorage.Indexing
{
    public interface IIndexer<TInternalDocument> where TInternalDocument : DocumentBase
    {
        void CreateIfNotExists(ILiteCollection<TInternalDocument> liteCollection);
    }
}
