/*
 * Runs a one-shot deletion of a syncable document and reports its progress through State.
 * DeleteAsync skips documents already archived and marks the state InProgress. It then calls the
 * subclass's DeleteDocumentAsync. On success it archives the document and runs the OnDeletedAsync
 * hook; on failure it shows a notification built by the message factory. An Interlocked flag makes
 * overlapping calls return at once instead of running the deletion twice.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Persistence;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Persistence.Sync;
using GalriRa.UI.Abstraction.Services;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Apps.Operations
{
    public abstract class DeleteDocumentOperationBase<TDocument, TInternalDocument>
        : Operation<TDocument, DeletionState>, IDeleteDocumentOperation<TDocument, TInternalDocument>
        where TDocument : class, ISyncable
        where TInternalDocument : class, ICloudInternalDocument
    {
        #region Fields

        private readonly Lazy<INotificationService> m_notificationService;
        private readonly Func<string> m_deletionFailedMessageFactory;
        private          int   m_inProgress;

        #endregion

        #region Construction

        /// <summary>
        /// Archived documents start in Completed, so an operation built for one is already done and
        /// never reaches InProgress; other documents start Undetermined.
        /// </summary>
        protected DeleteDocumentOperationBase(TDocument document,
                                              Lazy<INotificationService> notificationService,
                                              Func<string> deletionFailedMessageFactory)
            : base(document, document is { Archived: true }
                                 ? DeletionState.Completed
                                 : DeletionState.Undetermined)
        {
            m_notificationService =
                notificationService.ThrowIfNull(nameof(notificationService));
            m_deletionFailedMessageFactory =
                deletionFailedMessageFactory.ThrowIfNull(nameof(deletionFailedMessageFactory));
        }

        #endregion

        #region Methods

        public async Task DeleteAsync()
        {
            // Exchange returns the old flag value: 1 means another call is running, so this call
            // returns without waiting for it.
            if (Interlocked.Exchange(ref m_inProgress, 1) == 1)
            {
                return;
            }

            try
            {
                if (Key.Archived)
                {
                    return;
                }

                State = DeletionState.InProgress;

                bool deleted = await DeleteDocumentAsync(Key).ConfigureAwait(false);
                if (deleted)
                {
                    // Archived is set before the hook runs, and any later DeleteAsync on this
                    // document returns early at the Archived check.
                    Key.Archived = true;
                    await OnDeletedAsync(Key).ConfigureAwait(false);
                }
                else
                {
                    m_notificationService.Value.Notify(m_deletionFailedMessageFactory.Invoke());
                }

                State = deleted ? DeletionState.Completed : DeletionState.Error;
            }
            finally
            {
                // Reset in finally so the flag is cleared even when the deletion throws, letting a
                // later call run.
                Interlocked.Exchange(ref m_inProgress, 0);
            }
        }

        protected abstract Task<bool> DeleteDocumentAsync([ValidatedNotNull]TDocument document);

        protected virtual Task OnDeletedAsync([ValidatedNotNull]TDocument document)
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
