/*
 * Keeps an in-memory observable list and an Id-keyed cache of the documents in a local repository.
 * Both are filled lazily, on the first GetDocuments call or the first DocumentsCollectionChanged
 * subscription. After that, the repository's change events keep them in step. Population, reset
 * and change handling each run while holding DocumentsLock, so they never interleave. ResetAsync
 * clears everything and unsubscribes, so the next access loads the repository again.
 */
namespace GalriRa.Apps.Services.Collections
{
    using GalriRa.DataAccess;
    using global::GalriRa.Persistence;
    using global::GalriRa.Persistence.InternalDocuments;
    using global::GalriRa.Persistence.Sync;
    using Qualefen.Attributes;
    using Qualefen.Caching;
    using Qualefen.Collections;
    using Qualefen.Extensions;
    using Qualefen.Threading;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;

    public class ManagedDocumentCollection<TDocument, TInternalDocument> : IManagedDocumentCollection<TDocument, TInternalDocument>
        where TDocument : class, ISyncable<TDocument>
        where TInternalDocument : DocumentBase
    {
        /// <summary>
        /// Set once the first population finishes. ResetAsync clears it so that the next access
        /// reloads.
        /// </summary>
        private Boolean m_hasPopulatedInitialDocuments;
        private Boolean m_isDisposed;

        public ManagedDocumentCollection([ValidatedNotNull] ILocalRepository<TDocument, TInternalDocument> localRepository, [ValidatedNotNull] IObservableCollectionFactory observableCollectionFactory, [ValidatedNotNull] Func<IEternalCache<Guid, TDocument>> documentsCacheFactory, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory)
        {
            observableCollectionFactory.ThrowIfNull(nameof(observableCollectionFactory));
            documentsCacheFactory.ThrowIfNull(nameof(documentsCacheFactory));
            semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory));

            LocalRepository = localRepository.ThrowIfNull(nameof(localRepository));

            // The cache guards the list: a document enters Documents only when TryAdd on its Id
            // succeeds, so no Id appears twice.
            DocumentsById = documentsCacheFactory();
            Documents = observableCollectionFactory.Create<TDocument>();
            DocumentsLock = semaphoreFactory();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                // Dispose releases only the repository subscription; m_isDisposed makes a second
                // call do nothing.
                LocalRepository.RepositoryChanged -= LocalRepository_RepositoryChanged;
            }
        }

        /// <summary>
        /// Every change to Documents and DocumentsById in this class is made while this semaphore
        /// is held.
        /// </summary>
        public ISemaphoreSlim DocumentsLock { get; }

        public event NotifyCollectionChangedEventHandler DocumentsCollectionChanged
        {
            add
            {
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                using var documentsLockOwned = DocumentsLock.Enter();
                PopulateAndSubscribeIfNecessary();

                // A new subscriber first gets a Reset with Documents as sender, so it reads the
                // current contents, and only then receives incremental changes. Both steps happen
                // under the lock, so no change can fall between them.
                value.Invoke(Documents, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                Documents.CollectionChanged += value;
            }
            remove
            {
                Documents.CollectionChanged -= value;
            }
        }


        /// <summary>
        /// Raised only for Update actions on Ids already tracked, and while the lock is held.
        /// </summary>
        public event EventHandler<RepositoryChangedEventArgs<TDocument>> DocumentUpdated;

        /// <summary>
        /// This path populates under DocumentsLock, as subscribing to
        /// DocumentsCollectionChanged does.
        /// </summary>
        public IReadOnlyObservableCollection<TDocument> GetDocuments()
        {
            using var documentsLockOwned = DocumentsLock.Enter();
            PopulateAndSubscribeIfNecessary();
            return Documents;
        }

        /// <summary>
        /// Completes synchronously through GetDocuments; cancellationToken is not used.
        /// </summary>
        public Task<IReadOnlyObservableCollection<TDocument>> GetDocumentsAsync(CancellationToken cancellationToken = default) => Task.FromResult(GetDocuments());

        public async Task ResetAsync(CancellationToken cancellationToken = default)
        {
            using var _ = await DocumentsLock.EnterAsync(cancellationToken).ConfigureAwait(false);

            // Unsubscribing before clearing stops change events from refilling the cache. Clearing
            // the flag makes the next access reload everything.
            LocalRepository.RepositoryChanged -= LocalRepository_RepositoryChanged;
            DocumentsById.Clear();
            Documents.Clear();
            m_hasPopulatedInitialDocuments = false;
        }

        protected ILocalRepository<TDocument, TInternalDocument> LocalRepository { get; }

        protected IObservableCollection<TDocument> Documents { get; }

        protected IEternalCache<Guid, TDocument> DocumentsById { get; }

        /// <summary>
        /// Callers hold DocumentsLock, as both call sites here do. After the first run, later calls
        /// return at once.
        /// </summary>
        protected void PopulateAndSubscribeIfNecessary()
        {
            if (m_hasPopulatedInitialDocuments)
            {
                return;
            }

            var documents = LocalRepository.GetAll();

            foreach (var document in documents)
            {
                // If GetAll yields two documents with the same Id, only the first is kept.
                if (DocumentsById.TryAdd(document.Id, document))
                {
                    Documents.Add(document);
                }
            }

            LocalRepository.RepositoryChanged += LocalRepository_RepositoryChanged;
            m_hasPopulatedInitialDocuments = true;
        }

        /// <summary>
        /// The lock is awaited, so a change raised during population or reset waits until that work
        /// finishes.
        /// </summary>
        private async void LocalRepository_RepositoryChanged(Object sender, RepositoryChangedEventArgs<TDocument> e)
        {
            using var documentsLockOwned = await DocumentsLock.EnterAsync().ConfigureAwait(false);

            var document = e.Document;
            switch (e.Action)
            {
                case DataAccess.RepositoryAction.Update:
                    if (DocumentsById.TryGetValue(document.Id, out var existingDocument))
                    {
                        // Internal Documents are refreshed before propagation of the events to all Documents.
                        // This will guarantee it is updated for all consumers.
                        var updatedEvent = e;
                        // When the repository raises a different instance with a tracked Id, the
                        // tracked instance is updated in place. The event is rebuilt around it, so
                        // listeners and holders of list items see one object. When it is the same
                        // reference, the event is forwarded as it is.
                        if (!ReferenceEquals(existingDocument, document))
                        {
                            existingDocument.Update(document);
                            updatedEvent = new RepositoryChangedEventArgs<TDocument>(existingDocument, e.Action);
                        }

                        DocumentUpdated?.Invoke(this, updatedEvent);
                    }
                    // Updates for untracked Ids are dropped.
                    break;
                case DataAccess.RepositoryAction.Insert:
                    // An insert for an Id already tracked is ignored.
                    if (DocumentsById.TryAdd(document.Id, document))
                    {
                        Documents.Add(document);
                    }
                    break;
                case DataAccess.RepositoryAction.Delete:
                    if (DocumentsById.TryGetValue(document.Id, out var internalDocumentToDelete))
                    {
                        // https://en.wikipedia.org/wiki/Soft_deletion
                        // This should be as simple as setting the Archived flag to true to give the impression of a deletion
                        // whilst still keeping the object state for referenced logic
                        ((ICanArchive)internalDocumentToDelete).Archived = true;

                        // Removes the tracked instance rather than e.Document, since the two may
                        // be different objects with the same Id.
                        Documents.Remove(internalDocumentToDelete);
                        DocumentsById.TryRemove(internalDocumentToDelete.Id);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
