/*
 * Ties the generic documents service to user notes and adds a lookup of the notes attached to a
 * given document Id.
 */
namespace GalriRa.Apps.Services
{
    using GalriRa.Apps.Operations;
    using GalriRa.Apps.Operations.Repositories;
    using GalriRa.Apps.Services.Collections;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.InternalDocuments;
    using GalriRa.DataAccess.LocalStorage;
    using System;
    using System.Collections.Generic;
    using UserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

    public class UserNotesService : DocumentsService<IUserNote, UserNote, IDeleteUserNoteOperation>, IUserNotesService
    {
        public UserNotesService(ILocalUserNoteRepository localRepository, Lazy<IDocumentOperationRepository<IUserNote, DeletionState, IDeleteUserNoteOperation>> deleteOperationRepository, Lazy<IManagedDocumentCollection<IUserNote, UserNote>> managedDocumentCollection)
            : base(localRepository, deleteOperationRepository, managedDocumentCollection)
        {
            // Keeps the repository under its note-specific type so that GetUserNotesFor can call
            // TryGetByDocumentId.
            LocalRepository = localRepository;
        }

        public IEnumerable<IUserNote> GetUserNotesFor(Guid documentId)
        {
            // A null userNotes result becomes an empty array, so callers can always enumerate the
            // result.
            return LocalRepository.TryGetByDocumentId(documentId).userNotes ?? Array.Empty<IUserNote>();
        }

        protected ILocalUserNoteRepository LocalRepository { get; }
    }
}
