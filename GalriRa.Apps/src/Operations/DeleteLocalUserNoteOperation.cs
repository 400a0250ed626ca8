/*
 * Deletes a user note from local storage. DeleteDocumentAsync removes the note through the local
 * repository and, if that succeeds, deletes its attachment files. The result drives the base
 * class, which archives the note on success or notifies the user on failure. No OnDeletedAsync
 * override is given, so the base class's empty hook runs after a successful delete.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.UI.Abstraction.Services;
using Qualefen.Attributes;
using Qualefen.Extensions;
using UserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.Apps.Operations
{
    public class DeleteLocalUserNoteOperation : DeleteDocumentOperationBase<IUserNote, UserNote>, IDeleteUserNoteOperation
    {
        #region Fields

        private readonly Lazy<ILocalRepository<IUserNote, UserNote>> m_repository;
        private readonly Lazy<ILocalAttachmentsDeleter> m_localAttachmentsDeleter;

        #endregion

        #region Construction

        /// <summary>
        /// Main constructor; the other constructor forwards here with the user note failure message
        /// from resources.
        /// </summary>
        public DeleteLocalUserNoteOperation(IUserNote document,
                                            Func<string> deletionFailedMessageFactory,
                                            Lazy<ILocalRepository<IUserNote, UserNote>> repository,
                                            Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                            Lazy<INotificationService> notificationService)
         : base(document, notificationService, deletionFailedMessageFactory)
        {
            m_repository = repository.ThrowIfNull(nameof(repository));
            m_localAttachmentsDeleter = localAttachmentsDeleter.ThrowIfNull(nameof(localAttachmentsDeleter));
        }
        // ReSharper disable once UnusedMember.Global
        [ExcludeFromCodeCoverage] // Only here for the DI container.
        public DeleteLocalUserNoteOperation(IUserNote document,
                                            Lazy<ILocalRepository<IUserNote, UserNote>> repository,
                                            Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                            Lazy<INotificationService> notificationService)
            : this(document, () => Resources.DeleteUserNoteOperation_Failed, repository,
                   localAttachmentsDeleter, notificationService)
        {
        }
        #endregion

        #region Methods

        protected override Task<bool> DeleteDocumentAsync([ValidatedNotNull]IUserNote document)
        {
            // Runs synchronously; the bool is wrapped in a completed task below to fit the async
            // contract.
            bool success = m_repository.Value.Delete(document, true);
            if (success)
            {
                // Skipped when the repository delete fails, so a note left in storage keeps its
                // files.
                m_localAttachmentsDeleter.Value.DeleteAttachments(document);
            }

            // Returning false leads the base class to set State to Error and show a notification.
            return Task.FromResult(success);
        }

        #endregion
    }
}
