/*
 * Resolves the track definition to apply to an outing's span, choosing by calculation mode and by
 * whether the outing is the datum. In Datum mode, a comparison's track is derived from the current
 * datum span's range through the outing track repository. In Track mode, the track is fetched by
 * the outing's track ID from the local repository. Internal mode and unlisted modes yield null.
 * Every branch ends in the default case, which logs whether a definition was found and returns it.
 */
using System.Threading;
using GalriRa.AnalysisEngine.Providers.Exceptions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine.Providers;

public class AnalysisTrackDefinitionProvider : IAnalysisTrackDefinitionProvider
{
    /// <summary>
    /// Read on each call rather than cached, so the datum span and range used are whatever is
    /// current at that moment.
    /// </summary>
    private readonly IReadOnlyNotifiableValue<IOutingDataSpan?> m_notifiableDatumSpan;
    private readonly Lazy<ILocalRepository<ITrack, Track>> m_trackRepository;

    private readonly ILogger m_logger;
    /// <summary>
    /// Both repositories are lazy, so neither is created until a mode first needs it.
    /// </summary>
    private readonly Lazy<IOutingTrackRepository> m_datumModeTrackRepository;

    public AnalysisTrackDefinitionProvider(IReadOnlyNotifiableValue<IOutingDataSpan?> notifiableDatumSpan, Lazy<IOutingTrackRepository> datumModeTrackRepository, Lazy<ILocalRepository<ITrack, Track>> trackRepository, ILogger logger)
    {
        m_notifiableDatumSpan = notifiableDatumSpan.ThrowIfNull();
        m_datumModeTrackRepository = datumModeTrackRepository.ThrowIfNull();
        m_trackRepository = trackRepository.ThrowIfNull();
        m_logger = logger.ThrowIfNull();
    }

    public Task<ITrackDefinition?> GetDatumTrackDefinitionOrDefaultAsync(IOuting outing, AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default)
    {
        return GetTrackDefinitionOrDefaultAsync(outing, mode, true, cancellationToken);
    }

    public Task<ITrackDefinition?> GetComparisonTrackDefinitionOrDefaultAsync(IOuting outing, AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default)
    {
        return GetTrackDefinitionOrDefaultAsync(outing, mode, false, cancellationToken);
    }

    private async Task<ITrackDefinition?> GetTrackDefinitionOrDefaultAsync(IOuting outing, AnalysisTimeRegionCalculationMode mode, bool isForDatum, CancellationToken cancellationToken = default)
    {
        _ = outing.ThrowIfNull();

        // Stays null unless a case assigns it. Null means the span gets no track.
        ITrackDefinition? trackDefinition = null;
        switch (mode)
        {
            case AnalysisTimeRegionCalculationMode.Datum:
                // Don't attempt to add a track definition when we're going to create a new
                // one in this method in a moment.
                if (isForDatum) goto default;

                // Look for a track in the datum-time outing if we can
                var datumDataSpan = m_notifiableDatumSpan.Value;
                // If there is no datum span or no datum range yet, the result is null rather than
                // an error.
                if (datumDataSpan is null) goto default;

                var datumTimeRegion = datumDataSpan.Range.Value;
                if (datumTimeRegion is null) goto default;

                // Only the datum's data provider and range are passed. The comparison outing is
                // used for nothing but the log line.
                var datumOutingTrack = await m_datumModeTrackRepository.Value.GetForAsync(datumDataSpan.OutingDataProvider, datumTimeRegion, cancellationToken).ConfigureAwait(false);
                trackDefinition = datumOutingTrack;
                // Intentionally fall through to log the result
                goto default;

            case AnalysisTimeRegionCalculationMode.Track:
                // Use the track that we are currently using on the outing
                var trackId = outing.TrackId;
                // An outing with no assigned track yields null.
                if (trackId == null) goto default;

                var (foundTrack, track) = m_trackRepository.Value.TryGetById(trackId.Value);
                // An assigned ID that is missing from the repository throws instead of returning
                // null. The exception carries the ID, the outing and the datum flag to the caller.
                if (!foundTrack) throw new TrackNotFoundException(trackId.Value, outing, isForDatum);

                trackDefinition = track.TrackDefinition.Value;
                // Intentionally fall through to log the result
                goto default;

            case AnalysisTimeRegionCalculationMode.Internal:
            default:
                // Every case reaches this point, so each resolution is logged once, whether it
                // found a definition or not.
                m_logger.Log(LogSeverity.Information, $"Resolved track definition for {(isForDatum ? "datum " : "")} outing \"{outing.Id}\" with mode {mode}? {trackDefinition is not null}.");
                return trackDefinition;
        }
    }
}
