/*
 * Base class for per-document-type services that combine a local repository, a managed document
 * collection and a repository of delete operations. Updates write directly through the local
 * repository with operation logging. A delete is requested by getting a delete-operation object
 * for the document; nothing is removed here. The collection and the delete-operation repository
 * are Lazy, so they are created on first use.
 */
using GalriRa.Apps.Operations;
using GalriRa.Apps.Operations.Repositories;
using GalriRa.Apps.Services.Collections;
using GalriRa.DataAccess;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Persistence.Sync;
using Qualefen.Attributes;
using Qualefen.Extensions;
using System;

namespace GalriRa.Apps.Services
{
    public abstract class DocumentsService<TDocument, TInternalDocument, TDeleteOperation> : IDocumentsService<TDocument, TInternalDocument, TDeleteOperation>
        where TDocument : class, ISyncable<TDocument>
        where TInternalDocument : DocumentBase
        where TDeleteOperation : class, IDeleteDocumentOperation<TDocument, TInternalDocument>
    {
        private readonly Lazy<IDocumentOperationRepository<TDocument, DeletionState, TDeleteOperation>> m_deleteOperationRepository;
        private readonly Lazy<IManagedDocumentCollection<TDocument, TInternalDocument>> m_managedDocumentCollection;

        protected DocumentsService([ValidatedNotNull] ILocalRepository<TDocument, TInternalDocument> localRepository, [ValidatedNotNull] Lazy<IDocumentOperationRepository<TDocument, DeletionState, TDeleteOperation>> deleteOperationRepository, [ValidatedNotNull] Lazy<IManagedDocumentCollection<TDocument, TInternalDocument>> managedDocumentCollection)
        {
            LocalRepository = localRepository.ThrowIfNull(nameof(localRepository));
            m_deleteOperationRepository = deleteOperationRepository.ThrowIfNull(nameof(deleteOperationRepository));
            m_managedDocumentCollection = managedDocumentCollection.ThrowIfNull(nameof(managedDocumentCollection));
        }

        public IManagedDocumentCollection<TDocument> Documents => m_managedDocumentCollection.Value;

        public TDeleteOperation RequestDeleteOperation(TDocument document)
        {
            if (document is null) { throw new ArgumentNullException(nameof(document)); }

            // GetOrAdd hands back the repository's existing operation for the document if there is
            // one, and otherwise adds a new one.
            return m_deleteOperationRepository.Value.GetOrAdd(document);
        }

        public bool Update(TDocument document)
        {
            if (document is null) { throw new ArgumentNullException(nameof(document)); }

            // Always asks the repository to log the operation, and returns its result unchanged.
            return LocalRepository.Update(document, logOperation: true);
        }

        /// <summary>
        /// Exposed to derived classes and, unlike the other two dependencies, supplied directly
        /// rather than through Lazy.
        /// </summary>
        protected ILocalRepository<TDocument, TInternalDocument> LocalRepository { get; }
    }
}
