using GalriRa.DataAccess;
using GalriRa.Persistence.Sync;

using Qualefen.Collections;
using Qualefen.Threading;
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.Services.Collections
{
    /// <summary>
    /// Provides a managed (auto synchronised) and observable collection of Documents
    /// </summary>
    /// <typeparam name="TDocument"></typeparam>
    public interface IManagedDocumentCollection<TDocument>
        where TDocument : class, ISyncable<TDocument>
    {
        /// <summary>
        /// Gets a semaphore used to ensure thread safety during asynchronous operations
        /// </summary>
        ISemaphoreSlim DocumentsLock { get; }

        /// <summary>
        /// Gets the collection of cached <see cref="TDocument"/>s
        /// </summary>
        /// <returns><see cref="IReadOnlyObservableCollection{T}"/> of cached <see cref="TDocument"/>s</returns>
        /// <remarks>Observe this collection to be notified when it changes, for example when a new <see cref="TDocument"/> is added or deleted</remarks>
        IReadOnlyObservableCollection<TDocument> GetDocuments();

        /// <summary>
        /// Ensures that the document cache for this service is updated/refreshed
        /// </summary>
        /// <returns></returns>
        Task ResetAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Signals when the database storage has been updated with <see cref="RepositoryOperation"/> and the modified <see cref="TDocument"/>
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs<TDocument>> DocumentUpdated;

        /// <summary>
        /// Notifies observers of collection changed events, as per <see cref="INotifyCollectionChanged"/>
        /// </summary>
        event NotifyCollectionChangedEventHandler DocumentsCollectionChanged;

        /// <summary>
        /// Gets the collection of cached <see cref="TDocument"/>s
        /// </summary>
        /// <returns><see cref="IReadOnlyObservableCollection{T}"/> of cached <see cref="TDocument"/>s</returns>
        /// <remarks>Observe this collection to be notified when it changes, for example when a new <see cref="TDocument"/> is added or deleted</remarks>
        [Obsolete("Use GetDocuments() instead.")]
        Task<IReadOnlyObservableCollection<TDocument>> GetDocumentsAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// The managed collection backed by the local repository of <typeparamref name="TInternalDocument"/>.
    /// </summary>
    public interface IManagedDocumentCollection<TDocument, TInternalDocument> : IManagedDocumentCollection<TDocument>, IDisposable
        where TDocument : class, ISyncable<TDocument>
    {
    }
}
