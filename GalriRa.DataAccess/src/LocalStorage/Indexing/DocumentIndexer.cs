using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Persistence.InternalDocuments;
using InternalOuting = GalriRa.DataAccess.InternalDocuments.Outing;
using InternalUserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.DataAccess.LocalStorage.Indexing
{
    /// <summary>
    /// Indexes the fields every repository query filters on: the owner and the modified time.
    /// </summary>
    public class DocumentIndexer<TInternalDocument> : IIndexer<TInternalDocument> where TInternalDocument : DocumentBase
    {
        public virtual void CreateIfNotExists(ILiteCollection<TInternalDocument> liteCollection)
        {
            if (liteCollection == null)
                throw new ArgumentNullException(nameof(liteCollection));

            liteCollection.EnsureIndex(d => d.UserId);
            liteCollection.EnsureIndex(d => d.ModifiedTime);
        }
    }

    /// <summary>
    /// Adds the outing lookups by track and the ordering by creation time.
    /// </summary>
    public class OutingIndexer : DocumentIndexer<InternalOuting>
    {
        public override void CreateIfNotExists(ILiteCollection<InternalOuting> liteCollection)
        {
            base.CreateIfNotExists(liteCollection);
            liteCollection.EnsureIndex(o => o.TrackId);
            liteCollection.EnsureIndex(o => o.CreatedTime);
        }
    }

    public class TrackIndexer : DocumentIndexer<Track>
    {
        public override void CreateIfNotExists(ILiteCollection<Track> liteCollection)
        {
            base.CreateIfNotExists(liteCollection);
            liteCollection.EnsureIndex(t => t.CreatedTime);
        }
    }

    /// <summary>
    /// Adds the note lookup by the document it belongs to.
    /// </summary>
    public class UserNoteIndexer : DocumentIndexer<InternalUserNote>
    {
        public override void CreateIfNotExists(ILiteCollection<InternalUserNote> liteCollection)
        {
            base.CreateIfNotExists(liteCollection);
            liteCollection.EnsureIndex(n => n.AssociatedDocumentId);
        }
    }
}
