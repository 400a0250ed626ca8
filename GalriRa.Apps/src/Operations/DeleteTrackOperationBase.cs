/*
 * Adds the track-specific follow-up to document deletion. After a track is deleted, OnDeletedAsync
 * finds the local outings that reference it, clears their track id and saves them. If the analysis
 * session computes time regions in Track mode and one of those outings lies in the primary or
 * datum span, it stores Internal mode in app settings and recomputes the regions. Subclasses
 * supply only the storage deletion.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.UI.Abstraction.Services;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apps.Operations
{
    public abstract class DeleteTrackOperationBase
        : DeleteDocumentOperationBase<ITrack, Track>, IDeleteTrackOperation
    {
        #region Fields

        /// <summary>
        /// Read for the current mode and spans, and asked to recompute time regions.
        /// </summary>
        private readonly Lazy<IAnalysisSession> m_analysisSession;
        private readonly Lazy<ILocalOutingRepository> m_localOutingRepository;
        /// <summary>
        /// Created in the constructor from appSettingsService; holds the persisted analysis
        /// time-region mode.
        /// </summary>
        private readonly Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>>
            m_analysisTimeRegionCalculationModeSetting;

        #endregion

        #region Construction

        protected DeleteTrackOperationBase(ITrack track,
                                           Func<string> deletionFailedMessageFactory,
                                           Lazy<INotificationService> notificationService,
                                           Lazy<IAnalysisSession> analysisSession,
                                           Lazy<ILocalOutingRepository> localOutingRepository,
                                           IAppSettingsService appSettingsService)
            : base(track, notificationService, deletionFailedMessageFactory)
        {
            // Kept only for the Lazy below, which reads the setting on first use rather than at
            // construction.
            appSettingsService = appSettingsService.ThrowIfNull(nameof(appSettingsService));

            m_analysisSession =
                analysisSession.ThrowIfNull(nameof(analysisSession));
            m_localOutingRepository =
                localOutingRepository.ThrowIfNull(nameof(localOutingRepository));

            // The setting is looked up by the enum's type name, and only when a region change is
            // actually needed.
            m_analysisTimeRegionCalculationModeSetting =
                new Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>>(
                    () => appSettingsService.GetEnum<AnalysisTimeRegionCalculationMode>(
                        nameof(AnalysisTimeRegionCalculationMode)));
        }

        #endregion

        #region Methods

        protected override async Task OnDeletedAsync([ValidatedNotNull]ITrack document)
        {
            // When no outings reference the track, TryGetForTrack returns false and nothing else
            // happens.
            if (m_localOutingRepository.Value.TryGetForTrack(document, out IEnumerable<IOuting> outings))
            {
                foreach (IOuting outing in outings)
                {
                    // Each outing is unlinked and saved before the region check, so stored outings
                    // stop pointing at the deleted track even if the region update throws.
                    outing.TrackId = null;
                    m_localOutingRepository.Value.Update(outing, true);

                    // Only Track mode depends on the outings' tracks; a null primary or datum
                    // span counts as not containing the outing.
                    if (m_analysisSession.Value.TimeRegionCalculationMode.Value ==
                            AnalysisTimeRegionCalculationMode.Track
                        && ((m_analysisSession.Value.PrimarySpan.Value?.ContainsOuting(outing) ?? false)
                            || (m_analysisSession.Value.DatumSpan.Value?.ContainsOuting(outing) ?? false)))
                    {
                        // The setting is stored before the regions are recomputed; after that the
                        // mode is Internal, so later outings in the loop do not run this again.
                        m_analysisTimeRegionCalculationModeSetting.Value
                                                                  .Update(AnalysisTimeRegionCalculationMode.Internal);

                        // Internal is passed explicitly, matching the value just saved in
                        // settings.
                        await m_analysisSession.Value
                                               .UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode.Internal)
                                               .ConfigureAwait(false);
                    }
                }
            }
        }

        #endregion
    }
}
