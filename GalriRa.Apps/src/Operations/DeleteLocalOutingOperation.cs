using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using GalriRa.Apps.Tracks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.UI.Abstraction.Services;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

namespace GalriRa.Apps.Operations
{
    /// <summary>
    /// Deletes an outing from local storage and then its attachment files; afterwards the track
    /// updater is told that the outing left its track.
    /// </summary>
    public class DeleteLocalOutingOperation : DeleteDocumentOperationBase<IOuting, Outing>, IDeleteOutingOperation
    {
        #region Fields

        /// <summary>
        /// Lazy, so the repository is created only on the first delete.
        /// </summary>
        private readonly Lazy<ILocalRepository<IOuting, Outing>> m_repository;
        private readonly Lazy<ILocalAttachmentsDeleter> m_localAttachmentsDeleter;
        private readonly Lazy<ITrackUpdater> m_trackUpdater;

        #endregion

        #region Construction

        /// <summary>
        /// The failure message is a factory, so its text is only built when a delete fails.
        /// </summary>
        public DeleteLocalOutingOperation(IOuting document,
                                          Func<string> deletionFailedMessageFactory,
                                          Lazy<ILocalRepository<IOuting, Outing>> repository,
                                          Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                          Lazy<ITrackUpdater> trackUpdater,
                                          Lazy<INotificationService> notificationService)
            : base(document, notificationService, deletionFailedMessageFactory)
        {
            m_repository = repository.ThrowIfNull(nameof(repository));
            m_localAttachmentsDeleter = localAttachmentsDeleter.ThrowIfNull(nameof(localAttachmentsDeleter));
            m_trackUpdater = trackUpdater.ThrowIfNull(nameof(trackUpdater));
        }

        [ExcludeFromCodeCoverage] // Only here for the DI container.
        public DeleteLocalOutingOperation(IOuting document,
                                          Lazy<ILocalRepository<IOuting, Outing>> repository,
                                          Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                          Lazy<ITrackUpdater> trackUpdater,
                                          Lazy<INotificationService> notificationService)
            : this(document, () => Resources.DeleteOutingOperation_Failed, repository,
                   localAttachmentsDeleter, trackUpdater, notificationService)
        {
        }

        #endregion

        #region Methods

        protected override Task<bool> DeleteDocumentAsync([ValidatedNotNull]IOuting document)
        {
            bool success = m_repository.Value.Delete(document, true);
            if (success)
            {
                // Attachments are removed only after the outing itself is deleted, so a failed
                // delete keeps its files.
                m_localAttachmentsDeleter.Value.DeleteAttachments(document);
            }

            // The work is synchronous, so the result is wrapped in a completed task.
            return Task.FromResult(success);
        }

        protected override Task OnDeletedAsync([ValidatedNotNull]IOuting document)
        {
            // An outing without a track skips the track update.
            if (document.TrackId is Guid trackId)
            {
                // By now the base class has set Archived, so the updater sees the outing as
                // deleted.
                m_trackUpdater.Value.OutingDeleted(trackId);
            }

            return Task.CompletedTask;
        }

        #endregion
    }
}
