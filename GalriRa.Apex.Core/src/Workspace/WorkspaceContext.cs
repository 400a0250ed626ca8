/*
 * Loads a recorded outing from an MP4 file into the analysis session, importing it into the local
 * outing repository the first time its id is seen and reusing the stored outing afterwards.
 * LoadPrimaryOutingAsync first obtains the outing, then resets the session, registers the file as
 * the outing's video source, hands the outing to the session and, for typed outings with no track,
 * tries to build a track from the fastest lap. File read and I/O failures, unsupported recording
 * types and session load failures surface as Mp4ValidationException with localized text. The
 * primary outing value is set only once loading completes and is cleared on reset, with Sentry
 * breadcrumbs recording each load and unload.
 */
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Exceptions;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Apex.Core.Exceptions;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.Services;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Mp4;
using GalriRa.Geo.Persistence.InternalDocuments;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
using TrackSource = GalriRa.Geo.Tracks.TrackSource;
using GalriRa.Geo.Tracks;
using GalriRa.Mp4.v5;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Infrastructure;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using Microsoft.Extensions.Logging;
using Sentry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Workspace;

public class WorkspaceContext(
    IAnalysisSession analysisSession,
    IMp4FileReader fileReader,
    IGalriRaFileParser fileParser,
    IGalriRaRecordingImporter importer,
    IPassiveVideoSourceService passiveVideoSourceService,
    IHub sentryHub,
    ITaskRunner taskRunner,
    INotifiableValueFactory notifiableValueFactory,
    IOutingTrackDefinitionGenerator outingTrackDefinitionGenerator,
    TrackFactory trackFactory,
    Lazy<ILocalRepository<ITrack, Track>> trackRepository,
    Lazy<ILocalOutingRepository> outingRepository,
    IAssemblyInfoReader assemblyInfoReader
) : IWorkspaceContext
{
    private readonly IAnalysisSession m_analysisSession = analysisSession;
    private readonly IMp4FileReader m_outingFileReader = fileReader;
    private readonly IGalriRaFileParser m_outingFileParser = fileParser;
    private readonly IGalriRaRecordingImporter m_importer = importer;
    private readonly IPassiveVideoSourceService m_passiveVideoSourceService = passiveVideoSourceService;
    private readonly IHub m_sentryHub = sentryHub;
    private readonly ITaskRunner m_taskRunner = taskRunner;
    private readonly IOutingTrackDefinitionGenerator m_outingTrackDefinitionGenerator = outingTrackDefinitionGenerator;
    private readonly TrackFactory m_trackFactory = trackFactory;
    /// <summary>
    /// Both repositories are resolved on first use through Lazy, not at construction.
    /// </summary>
    private readonly Lazy<ILocalRepository<ITrack, Track>> m_trackRepository = trackRepository;
    private readonly Lazy<ILocalOutingRepository> m_outingRepository = outingRepository;
    private readonly IAssemblyInfoReader m_assemblyInfoReader = assemblyInfoReader;
    /// <summary>
    /// Seeded from the session's current primary span, so an outing loaded before this context
    /// existed is reported immediately.
    /// </summary>
    private readonly INotifiableValue<IOuting?> m_primaryOuting = notifiableValueFactory.Create<IOuting?>(
        analysisSession.PrimarySpan.Value?.Outing);
    public IReadOnlyNotifiableValue<IOuting?> PrimaryOuting => m_primaryOuting;

    public async Task LoadPrimaryOutingAsync(
        string filePath,
        IProgress<(long read, long total)>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // The outing is fully read or imported before the reset below, so a file that fails to
        // read leaves the currently loaded outing untouched.
        var outingTask = m_taskRunner.RunAsync(() => GetOutingAsync(filePath, progress, cancellationToken), cancellationToken);
        var outing = await outingTask.ConfigureAwait(false);
        await ResetAsync(cancellationToken).ConfigureAwait(false);

        m_passiveVideoSourceService.UpdateVideoSource(outing.Id, new Uri(filePath));

        try
        {
            // By this point the session has been reset and PrimaryOuting is null, so a failure
            // here leaves nothing loaded.
            await m_analysisSession.UpdatePrimarySpanAsync(outing, cancellationToken).ConfigureAwait(false);
        }
        catch (FailedToLoadForAnalysisException ex)
        {
            throw new Mp4ValidationException(Strings.Exception_Import_InvalidOuting_Message, ex)
            {
                AdditionalDetails = Strings.Exception_Import_InvalidOuting_AdditionalDetails
            };
        }

        // Imported outings have TrackId cleared in GetOutingAsync, so a fresh import qualifies
        // here unless its type tag is the "none" type.
        if (outing.TypeTag != (OutingTypeTag)"com.qualefen.outingtype.none" && !outing.TrackId.HasValue)
        {
            if (!await GenerateTrackAsync(cancellationToken).ConfigureAwait(false))
            {
                // A missing track is not treated as an error: only a warning breadcrumb is
                // recorded and loading carries on.
                m_sentryHub.AddBreadcrumb("Outing track not generated", "AnalysisSession", "warning", new Dictionary<string, string>
                {
                    { "id", outing.Id.ToString() },
                    { "name", outing.Name.Value },
                    { "created_time", outing.CreatedTime.ToString() },
                    { "source_tag", outing.SourceTag.Value },
                    { "type_tag", outing.TypeTag.Value }
                });
            }
        }

        // Assigned last, so observers see the new outing only after the session holds it and any
        // generated track is linked.
        m_primaryOuting.Value = outing;
        m_sentryHub.AddBreadcrumb("Outing loaded", "AnalysisSession", "info", new Dictionary<string, string>
        {
            { "id", outing.Id.ToString() },
            { "name", outing.Name.Value },
            { "created_time", outing.CreatedTime.ToString() },
            { "source_tag", outing.SourceTag.Value },
            { "type_tag", outing.TypeTag.Value }
        });
    }

    public async Task ResetAsync(CancellationToken cancellationToken = default)
    {
        // The null-conditional makes this a no-op when no span is loaded.
        m_analysisSession.PrimarySpan.Value?.PlaybackController.PauseAbruptly();
        await m_analysisSession.ResetAsync(cancellationToken).ConfigureAwait(false);
        m_primaryOuting.Value = null;
        m_sentryHub.AddBreadcrumb("Outing unloaded", "AnalysisSession", "info");
    }
    private async Task<IOuting> GetOutingAsync(
        string filePath,
        IProgress<(long read, long total)>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // The using declaration keeps the file open for the rest of the method, including the
        // awaited import.
        using var mp4File = WrapReadingExceptions(() => m_outingFileReader.ReadFromFile(filePath, cancellationToken));

        var outingId = WrapReadingExceptions(
            () => m_outingFileParser.TryExtractOutingId(mp4File, cancellationToken));

        // The pattern matches only when the lookup reports success and returns a non-null outing;
        // otherwise the file is parsed and imported as new.
        if (outingId != null && m_outingRepository.Value.TryGetById(outingId.Value) is
            { Item1: true, Item2: not null } existingOutingQueryResult)
        {
            return existingOutingQueryResult.Item2!;
        }

        var galriRaMp4 = WrapReadingExceptions(
            () => m_outingFileParser.Parse(mp4File, cancellationToken));

        // Runs before import, so an unsupported recording is never written to the repository.
        ValidateSupportedRecordingType(galriRaMp4);

        var outing = await m_importer.ImportAsync(galriRaMp4, progress, cancellationToken).ConfigureAwait(false);
        // The imported outing is persisted without a track link, which makes
        // LoadPrimaryOutingAsync attempt track generation for it.
        outing.TrackId = null;
        m_outingRepository.Value.Update(outing, true);
        return outing;
    }

    private static void ValidateSupportedRecordingType(IGalriRaV5File galriRaMp4)
    {
        // A missing property yields the default, null, which fails the product family check.
        var sourceTag = galriRaMp4.GalriRaBox.OutingPropertiesBox
            .ExtractValueOrDefault<string>("com.qualefen.outingproperty.source.tag");

        if (!IsSupportedProductFamily(sourceTag))
        {
            throw new Mp4ValidationException(Strings.Exception_Import_UnsupportedOuting_Message)
            {
                AdditionalDetails = Strings.Exception_Import_UnsupportedOuting_AdditionalDetails
            };
        }
    }

    /// <summary>
    /// Translates known read and file-system failures into Mp4ValidationException with matching
    /// messages; any other exception propagates unchanged. PathTooLongException derives from
    /// IOException, so its catch must stay ahead of the IOException catch or it would get the
    /// general I/O message.
    /// </summary>
    private static T WrapReadingExceptions<T>(Func<T> work)
    {
        try
        {
            return work();
        }
        catch (Exception exception) when (exception is InvalidDataException or Mp4ReadException)
        {
            throw new Mp4ValidationException(Strings.Exception_Import_OutingReadError_Message, exception)
            {
                AdditionalDetails = Strings.Exception_Import_OutingReadError_AdditionalDetails
            };
        }
        catch (PathTooLongException exception)
        {
            throw new Mp4ValidationException(Strings.Exception_Import_FilePathTooLong_Message, exception)
            {
                AdditionalDetails = Strings.Exception_Import_FilePathTooLong_AdditionalDetails
            };
        }
        catch (UnauthorizedAccessException exception)
        {
            throw new Mp4ValidationException(Strings.Exception_Import_UnauthorizedAccess_Message, exception)
            {
                AdditionalDetails = Strings.Exception_Import_UnauthorizedAccess_AdditionalDetails
            };
        }
        catch (IOException exception)
        {
            throw new Mp4ValidationException(Strings.Exception_Import_GeneralIO_Message, exception)
            {
                AdditionalDetails = Strings.Exception_Import_GeneralIO_AdditionalDetails
            };
        }
    }

    /// <summary>
    /// Only a single source tag is accepted; every other value, including null, is rejected.
    /// </summary>
    private static bool IsSupportedProductFamily(string? sourceTag)
    {
        return sourceTag == OutingSourceTags.Pdr2_5.Value;
    }

    private async Task<bool> GenerateTrackAsync(CancellationToken cancellationToken = default)
    {
        // The null-forgiving operator relies on UpdatePrimarySpanAsync having already set the
        // primary span.
        var dataProvider = m_analysisSession.PrimarySpan.Value!.OutingDataProvider;
        var availableLapTimeRegions = dataProvider.OutingPrimaryTimeRegions.Where(r => r.Type == TimeRegionType.Lap)
            .ToList();

        // Fallback for outings without laps: if there is exactly one primary region, it becomes
        // the only candidate, for example a single unlabelled 95 s region.
        if (availableLapTimeRegions.Count == 0 && dataProvider.OutingPrimaryTimeRegions.Count == 1)
        {
            availableLapTimeRegions.Add(dataProvider.OutingPrimaryTimeRegions[0]);
        }

        // No laps and zero or several other regions means there is nothing to build a track from.
        if (availableLapTimeRegions.Count == 0)
        {
            return false;
        }

        var fastestLapTime = availableLapTimeRegions.Min(l => l.Duration);
        // Ties go to the first region in list order: with durations 62 s, 58 s and 58 s the second
        // region is picked.
        var fastestLap = availableLapTimeRegions.First(l => l.Duration == fastestLapTime);

        var (didSucceed, trackDefinition) = await m_outingTrackDefinitionGenerator
            .TryGenerateAsync(dataProvider, fastestLap, cancellationToken).ConfigureAwait(false);

        if (!didSucceed)
        {
            return false;
        }

        // The track is named after the chosen lap, records this app and its assembly version as
        // its source, and is flagged as modifiable and deletable.
        var track = m_trackFactory(
            fastestLap.DisplayName,
            trackDefinition,
            Guid.Empty,
            [new TrackSource(AppSourceTags.Apex.Value, m_assemblyInfoReader.AssemblyVersion)],
            TrackFlags.CanModify | TrackFlags.CanDelete);

        // The track is stored before the outing references its id, and both are persisted before
        // time regions are recalculated in Track mode, so the recalculation sees the new track
        // link.
        m_trackRepository.Value.Insert(track, true);

        dataProvider.Outing.TrackId = track.Id;
        m_outingRepository.Value.Update(dataProvider.Outing, true);

        await m_analysisSession.UpdateTimeRegionsAsync(
            AnalysisTimeRegionCalculationMode.Track,
            cancellationToken).ConfigureAwait(false);

        return true;
    }
}
