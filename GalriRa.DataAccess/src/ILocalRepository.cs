using System;
using System.Collections.Generic;
using GalriRa.DataAccess.LocalStorage.Sessions;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines a repository of documents held in local storage.
    /// </summary>
    public interface ILocalRepository<TDocument, TInternalDocument>
        where TDocument : class, ILocalDocument
        where TInternalDocument : DocumentBase
    {
        /// <summary>
        /// Tries to get the document with the given identifier.
        /// </summary>
        (bool success, TDocument document) TryGetById(Guid id);

        /// <summary>
        /// Gets all documents.
        /// </summary>
        IEnumerable<TDocument> GetAll();

        /// <summary>
        /// Gets a page of documents.
        /// </summary>
        IReadOnlyList<TDocument> GetPaginated(ISeekingPaginationSession<TInternalDocument> paginationSession);

        /// <summary>
        /// Gets a page of documents.
        /// </summary>
        IEnumerable<TDocument> GetPaginated(ISkippingPaginationSession paginationSession);

        /// <summary>
        /// Gets the documents changed since <paramref name="timestamp"/>.
        /// </summary>
        IEnumerable<TDocument> GetSince(DateTime timestamp);

        /// <summary>
        /// Inserts a document.
        /// </summary>
        bool Insert(TDocument document, bool logOperation = true);

        /// <summary>
        /// Updates a document.
        /// </summary>
        bool Update(TDocument document, bool logOperation = true);

        /// <summary>
        /// Inserts or updates a document.
        /// </summary>
        bool Upsert(TDocument document, bool logOperation = true);

        /// <summary>
        /// Deletes a document.
        /// </summary>
        bool Delete(TDocument document, bool logOperation = true);

        /// <summary>
        /// Removes the entities older than <paramref name="latestVersion"/>.
        /// </summary>
        int PurgeLegacyEntities(int latestVersion);

        /// <summary>
        /// Raised when the repository changes.
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs<TDocument>> RepositoryChanged;
    }
}
