/*
 * Layers the document service contracts: an empty non-generic base, a typed service exposing a
 * managed collection and Update, and a variant that also hands out delete operations.
 * IOutingService closes that variant over outings.
 */
using GalriRa.Apps.Operations;
using GalriRa.Apps.Services.Collections;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Persistence.Sync;

namespace GalriRa.Apps.Services
{
    public interface IDocumentsService<TDocument, TInternalDocument> : IDocumentsService where TDocument : class, ISyncable<TDocument> where TInternalDocument : class, ICloudInternalDocument
    {
        IManagedDocumentCollection<TDocument> Documents { get; }
      
        bool Update(TDocument document);
    }

    public interface IDocumentsService<TDocument, TInternalDocument, TDeleteOperation> : IDocumentsService<TDocument, TInternalDocument> where TDocument : class, ISyncable<TDocument> where TInternalDocument : class, ICloudInternalDocument where TDeleteOperation : class, IDeleteDocumentOperation<TDocument, TInternalDocument>
    {
        TDeleteOperation RequestDeleteOperation(TDocument document);
    }

    /// <summary>
    /// With no members, it lets services for different document types be referenced through a
    /// single type.
    /// </summary>
    public interface IDocumentsService
    {
    }

    public interface IOutingService : IDocumentsService<GalriRa.DataAccess.Documents.IOuting, GalriRa.DataAccess.InternalDocuments.Outing, IDeleteOutingOperation>
    {
    }
}
