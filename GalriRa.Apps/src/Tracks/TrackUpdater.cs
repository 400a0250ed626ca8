/*
 * Moves outings onto a track, or off one when the id is null, and replaces track definitions while
 * keeping the running analysis in step. Each outing is updated and saved through the repository,
 * and its copy inside the session's primary or datum span is updated too. OutingsTrackChanged is
 * raised once per outing. If either span was affected, the session either switches to track mode
 * or reloads its tracks. Replacing a definition runs on the task runner: thumbnails first, then
 * the definition, then a reload of tracks.
 */
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.Geo.Tracks;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Apps.Tracks
{
    public class TrackUpdater : ITrackUpdater
    {
        // EVENTS

        public event EventHandler<ValueChangedEventArgs<Guid?>>? OutingsTrackChanged;

        // INJECTED

        private readonly IAnalysisSession m_analysisSession;
        private readonly ILocalOutingRepository m_outingRepository;
        private readonly ITrackThumbnailPopulator m_trackThumbnailPopulator;
        private readonly ITaskRunner m_taskRunner;
        private readonly Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>> m_analysisTimeRegionCalculationModeAppSetting;

        // CTOR

        public TrackUpdater(IAnalysisSession analysisSession, ILocalOutingRepository outingRepository, IAppSettingsService appSettingsService, ITrackThumbnailPopulator trackThumbnailPopulator, ITaskRunner taskRunner)
        {
            appSettingsService.ThrowIfNull(nameof(appSettingsService));

            m_analysisSession = analysisSession.ThrowIfNull(nameof(analysisSession));
            m_outingRepository = outingRepository.ThrowIfNull(nameof(outingRepository));
            m_trackThumbnailPopulator = trackThumbnailPopulator.ThrowIfNull(nameof(trackThumbnailPopulator));
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));

            // The setting is looked up by its key on first use, not at construction.
            m_analysisTimeRegionCalculationModeAppSetting = new Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>>(() =>
            {
                return appSettingsService.GetEnum<AnalysisTimeRegionCalculationMode>("AnalysisTimeRegionCalculationMode");
            });
        }

        // INTERFACE ITrackUpdater

        public Task TryUpdateOutingTrackAsync(Guid? trackId, IOuting outing, bool updateToTrackModeWhenOutingInAnalysis = false, CancellationToken cancellationToken = default)
        {
            outing.ThrowIfNull(nameof(outing));
            // The single-outing overload wraps the outing in a one-element array and uses the
            // batch path.
            return TryUpdateOutingTrackAsync(trackId, new[] { outing }, updateToTrackModeWhenOutingInAnalysis, cancellationToken);
        }

        public async Task TryUpdateOutingTrackAsync(Guid? trackId, IEnumerable<IOuting> outings, bool updateToTrackModeWhenOutingInAnalysis = false, CancellationToken cancellationToken = default)
        {
            outings.ThrowIfNull(nameof(outings));

            bool updated = false, primarySpanUpdated = false;
            IOutingDataSpanContext? primarySpan = m_analysisSession.PrimarySpan.Value;
            IOutingDataSpanContext? datumSpan = m_analysisSession.DatumSpan.Value;

            foreach (var outing in outings)
            {
                Guid? previousTrackId = outing.TrackId;

                outing.TrackId = trackId;
                m_outingRepository.Update(outing);

                // Only the first outing found in each span is copied over; the flags keep later
                // matches from repeating the copy.
                if (!primarySpanUpdated && primarySpan is not null && primarySpan.ContainsOuting(outing))
                {
                    primarySpanUpdated = true;
                    primarySpan.Outing.TrackId = trackId;
                }

                // updated records a match in the datum span, while primarySpanUpdated does the
                // same for the primary span.
                if (!updated && datumSpan is not null && datumSpan.ContainsOuting(outing))
                {
                    updated = true;
                    datumSpan.Outing.TrackId = trackId;
                }

                // Raised for each outing with that outing's own previous id. Moving three outings
                // therefore raises three events, even when none of them is in analysis.
                OutingsTrackChanged?.Invoke(this, new ValueChangedEventArgs<Guid?>(previousTrackId, trackId));
            }

            // Nothing in the session is refreshed when no outing belonged to either span.
            if (updated || primarySpanUpdated)
            {
                // Update to Track mode if the updated outing was in analysis.
                if (updateToTrackModeWhenOutingInAnalysis)
                {
                    // The persisted mode setting is switched to Track before the session
                    // recomputes its regions in that mode.
                    m_analysisTimeRegionCalculationModeAppSetting.Value.Value = AnalysisTimeRegionCalculationMode.Track;
                    await m_analysisSession.UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode.Track, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    await m_analysisSession.TryReloadTracksAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        public Task UpdateTrackAsync(ITrack track, ITrackDefinition trackDefinition, CancellationToken cancellationToken = default)
        {
            track.ThrowIfNull(nameof(track));
            trackDefinition.ThrowIfNull(nameof(trackDefinition));

            return m_taskRunner.RunAsync(
                async () =>
                {
                    // Thumbnails are drawn from the new definition before it is assigned. Their
                    // result is ignored, so a failed thumbnail does not stop the update.
                    m_trackThumbnailPopulator.TryPopulate(track, trackDefinition);

                    track.TrackDefinition.Value = trackDefinition;

                    await m_analysisSession.TryReloadTracksAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                },
                cancellationToken
            );
        }

        public void OutingDeleted(Guid trackId)
        {
            // A deleted outing is reported as moving from its track to no track.
            OutingsTrackChanged?.Invoke(this, new ValueChangedEventArgs<Guid?>(trackId, null));
        }
    }
}
