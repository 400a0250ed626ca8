/*
 * Deletes a track from local storage as the storage step of the track deletion flow.
 * DeleteDocumentAsync removes the track through the local repository. Only if that reports success
 * does it remove the track's attachment files. The boolean result goes back to the base classes,
 * which archive the track, unlink it from outings and may switch the analysis time-region mode.
 * Repository and deleter are Lazy, so neither is resolved until a deletion actually runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.Apps.Services;
using GalriRa.DataAccess;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.UI.Abstraction.Services;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apps.Operations
{
    /// <summary>
    /// Inherits the outing and analysis-region follow-up from DeleteTrackOperationBase; only the
    /// storage step is defined here.
    /// </summary>
    public class DeleteLocalTrackOperation : DeleteTrackOperationBase, IDeleteTrackOperation
    {
        #region Fields

        private readonly Lazy<ILocalRepository<ITrack, Track>> m_trackRepository;
        private readonly Lazy<ILocalAttachmentsDeleter>        m_localAttachmentsDeleter;

        #endregion

        #region Construction

        /// <summary>
        /// Takes the failure message factory explicitly; the other constructor forwards here with
        /// the track failure message from resources.
        /// </summary>
        public DeleteLocalTrackOperation(ITrack track,
                                         Func<string> deletionFailedMessageFactory,
                                         Lazy<ILocalRepository<ITrack, Track>> trackRepository,
                                         Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                         Lazy<INotificationService> notificationService,
                                         Lazy<IAnalysisSession> analysisSession,
                                         Lazy<ILocalOutingRepository> localOutingRepository,
                                         IAppSettingsService appSettingsService)
            : base(track, deletionFailedMessageFactory, notificationService, analysisSession,
                   localOutingRepository, appSettingsService)
        {
            m_trackRepository =
                trackRepository.ThrowIfNull(nameof(trackRepository));
            m_localAttachmentsDeleter =
                localAttachmentsDeleter.ThrowIfNull(nameof(localAttachmentsDeleter));
        }

        [ExcludeFromCodeCoverage] // Only here for the DI container.
        // ReSharper disable once UnusedMember.Global
        public DeleteLocalTrackOperation(ITrack track,
                                         Lazy<ILocalRepository<ITrack, Track>> trackRepository,
                                         Lazy<ILocalAttachmentsDeleter> localAttachmentsDeleter,
                                         Lazy<INotificationService> notificationService,
                                         Lazy<IAnalysisSession> analysisSession,
                                         Lazy<ILocalOutingRepository> localOutingRepository,
                                         IAppSettingsService appSettingsService)
            : this(track, () => Resources.DeleteTrackOperation_Failed, trackRepository,
                   localAttachmentsDeleter, notificationService, analysisSession,
                   localOutingRepository, appSettingsService)
        {}

        #endregion

        #region Methods

        /// <summary>
        /// The work runs synchronously and is wrapped in a completed task, so awaiting it in
        /// DeleteAsync continues without yielding.
        /// </summary>
        protected override Task<bool> DeleteDocumentAsync([ValidatedNotNull]ITrack document)
        {
            bool success = m_trackRepository.Value.Delete(document, true);
            if (success)
            {
                // Attachments are removed only after the repository delete succeeds; on failure
                // the files stay and the base class shows the failure notification.
                m_localAttachmentsDeleter.Value.DeleteAttachments(document);
            }

            // Returning false makes the base set State to Error instead of archiving the track.
            return Task.FromResult(success);
        }

        #endregion
    }
}
