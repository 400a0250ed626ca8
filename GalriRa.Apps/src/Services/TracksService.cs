/*
 * Manages track documents on top of the generic documents service. It can build a track from
 * outing data, attach a thumbnail and store it, look up the track an outing points to, or clone a
 * track and optionally store the copy. Generation requires a thumbnail before inserting, while
 * duplication only logs a missing thumbnail.
 */
namespace GalriRa.Apps.Services
{
    using GalriRa.AnalysisEngine.Providers.Outing;
    using GalriRa.Apps.Operations;
    using GalriRa.Apps.Operations.Repositories;
    using GalriRa.Apps.Services.Collections;
    using GalriRa.Apps.Tracks;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.Geo.Persistence.InternalDocuments;
    using GalriRa.Geo.Tracks;
    using Qualefen.Extensions;
    using Qualefen.Data;
    using Qualefen.Logging;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
    using TrackSource = GalriRa.Geo.Tracks.TrackSource;

    public class TracksService : DocumentsService<ITrack, Track, IDeleteTrackOperation>, ITracksService
    {
        private readonly IOutingTrackGenerator m_outingTrackGenerator;
        private readonly ITrackThumbnailPopulator m_trackThumbnailPopulator;
        private readonly ILogger m_logger;

        public TracksService(ILocalRepository<ITrack, Track> tracksRepository, IOutingTrackGenerator outingTrackGenerator, ITrackThumbnailPopulator trackThumbnailPopulator, ILogger logger, Lazy<IDocumentOperationRepository<ITrack, DeletionState, IDeleteTrackOperation>> deleteOperationRepository, Lazy<IManagedDocumentCollection<ITrack, Track>> managedDocumentCollection)
            : base(tracksRepository, deleteOperationRepository, managedDocumentCollection)
        {
            m_outingTrackGenerator = outingTrackGenerator.ThrowIfNull(nameof(outingTrackGenerator));
            m_trackThumbnailPopulator = trackThumbnailPopulator.ThrowIfNull(nameof(trackThumbnailPopulator));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public async Task<(Boolean success, ITrack track)> TryGenerateAndPersistTrackAsync(String name, IOutingDataProvider outingDataProvider, ITimeRange timeRange, IReadOnlyList<TrackSource> trackSources, CancellationToken cancellationToken = default)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            timeRange.ThrowIfNull(nameof(timeRange));
            trackSources.ThrowIfNull(nameof(trackSources));

            ITrack track = default;

            // Each stage runs only if the previous one succeeded: generate, then populate the
            // thumbnail, then insert.
            var (success, generatedTrack) = await m_outingTrackGenerator.TryGenerateAsync(name, outingDataProvider, timeRange, trackSources, cancellationToken).ConfigureAwait(false);
            if (success)
            {
                var populated = m_trackThumbnailPopulator.TryPopulate(generatedTrack);
                if (populated)
                {
                    if (LocalRepository.Insert(generatedTrack, true))
                    {
                        track = generatedTrack;
                    }
                }
            }

            // Success is true only when all three stages succeed. The second element is always the
            // generator's output, so a track whose thumbnail failed comes back as (false,
            // generatedTrack), not stored.
            return (track != default, generatedTrack);
        }

        public (Boolean success, ITrack track) TryGetTrackFor(IOuting outing)
        {
            ThrowHelper.ThrowIfNull(outing, nameof(outing));

            ITrack result = default!;

            // An outing with no TrackId yields (false, null) without a repository lookup.
            if (outing.TrackId is Guid trackId)
            {
                var (success, track) = LocalRepository.TryGetById(trackId);
                if (success)
                {
                    result = track;
                }
            }

            return (result != default, result);
        }

        public ITrack Duplicate(ITrack track, Boolean persist)
        {
            ThrowHelper.ThrowIfNull(track, nameof(track));

            var dupe = track.Clone();
            ITrack result = null;

            // A failed thumbnail is logged as a warning, but the duplicate is still returned and,
            // if requested, stored.
            if (!m_trackThumbnailPopulator.TryPopulate(dupe))
            {
                m_logger.Log(LogSeverity.Warning, String.Format(CultureInfo.InvariantCulture, s_failedToPopulateThumbnail, dupe.Id));
            }

            // With persist false, the clone is returned without being stored. With persist true,
            // null is returned if the insert fails.
            if (!persist || LocalRepository.Insert(dupe, true))
            {
                result = dupe;
            }

            return result;
        }

        private const String s_failedToPopulateThumbnail = "Failed to populate thumbnail for track: (Id: {0})";
    }
}
