/*
 * Drives the export window for one outing. Initialisation loads the outing into the window's own
 * analysis session, builds the lap list and picks the starting clip from the range the workspace
 * showed. Each change to the clip region or the selected laps runs OnClipChanged, which points the
 * preview session at the clip and re-estimates the export size. RunExportAsync asks for a
 * destination, checks free space against that estimate, then runs the overlay export and reports
 * its progress. The export's cancellation source is shared with CancelExport, Close and
 * uninitialisation, so any of them can stop an export that is running.
 */
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Enums;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Utilities;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apps.Sessions;
using GalriRa.Apps.ViewModels.Analysis.Video;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Overlays.Schema;
using CommunityToolkit.Mvvm.Input;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.Apex.Core.ViewModels.Pages;

/// <summary>
/// The export window: the clip region and overlay to export, a preview of the clip in the export
/// window's own analysis session, and the export itself.
/// </summary>
public partial class ExportViewModel : ViewModelBase, IExportViewModel
{
    private readonly ExportInitialSettings m_initialSettings;
    private readonly IAnalysisSession m_analysisSession;
    private readonly IExportService m_exportService;
    private readonly IExportSizeCalculator m_exportSizeCalculator;
    private readonly RemainingTimeEstimatorFactory m_remainingTimeEstimatorFactory;
    private readonly IFileSystemService m_fileSystemService;
    private readonly IPassiveVideoSourceService m_videoSourceService;
    private readonly IDialogService m_dialogService;
    private readonly IApplication m_application;
    private readonly TimeRangeFactory m_timeRangeFactory;
    private readonly ILogger m_logger;

    /// <summary>
    /// Set only while RunExportAsync runs, including while the file prompt is open. The finally
    /// block clears it before the using declaration disposes the source.
    /// </summary>
    private System.Threading.CancellationTokenSource? m_exportCancellation;
    private bool m_isInitialised;
    private bool m_isExporting;
    private bool m_isComplete;
    private double m_progress;
    private TimeSpan? m_estimatedExportTimeRemaining;
    private string m_exportDestination = string.Empty;
    private IReadOnlyList<LapItem> m_outingLaps = [];
    private List<LapItem> m_selectedLaps = [];
    private ClipRegion m_clipRegion;
    private OverlayGroupTag m_overlayType;
    private TimeSpan m_outingDuration;
    private long m_estimatedExportSize;

    public ExportViewModel(
        ExportInitialSettings exportInitialSettings,
        IAnalysisSession analysisSession,
        IVideoAnalysisViewModel videoAnalysisViewModel,
        IExportService exportService,
        IExportSizeCalculator exportSizeCalculator,
        RemainingTimeEstimatorFactory remainingTimeEstimatorFactory,
        IFileSystemService fileSystemService,
        IPassiveVideoSourceService videoSourceService,
        IDialogService dialogService,
        IApplication application,
        TimeRangeFactory timeRangeFactory,
        ILogger logger,
        Lazy<IDispatcher> dispatcher) : base(dispatcher)
    {
        m_initialSettings = exportInitialSettings;
        m_analysisSession = analysisSession;
        m_exportService = exportService;
        m_exportSizeCalculator = exportSizeCalculator;
        m_remainingTimeEstimatorFactory = remainingTimeEstimatorFactory;
        m_fileSystemService = fileSystemService;
        m_videoSourceService = videoSourceService;
        m_dialogService = dialogService;
        m_application = application;
        m_timeRangeFactory = timeRangeFactory;
        m_logger = logger;
        m_overlayType = exportInitialSettings.OverlayTag;

        VideoAnalysisViewModel = videoAnalysisViewModel;
        AddChild(videoAnalysisViewModel);
    }

    public IVideoAnalysisViewModel VideoAnalysisViewModel { get; }

    public bool IsInitialised { get => m_isInitialised; private set => SetProperty(ref m_isInitialised, value); }

    public bool IsExporting { get => m_isExporting; private set => SetProperty(ref m_isExporting, value); }

    public bool IsComplete { get => m_isComplete; private set => SetProperty(ref m_isComplete, value); }

    /// <summary>
    /// Percent done, 0 to 100.
    /// </summary>
    public double Progress { get => m_progress; private set => SetProperty(ref m_progress, value); }

    public TimeSpan? EstimatedExportTimeRemaining { get => m_estimatedExportTimeRemaining; private set => SetProperty(ref m_estimatedExportTimeRemaining, value); }

    public string ExportDestination { get => m_exportDestination; private set => SetProperty(ref m_exportDestination, value); }

    public IReadOnlyList<LapItem> OutingLaps { get => m_outingLaps; private set => SetProperty(ref m_outingLaps, value); }

    public List<LapItem> SelectedLaps
    {
        get => m_selectedLaps;
        set
        {
            // A null assignment is stored as an empty list, so SelectedLaps is never null.
            // OnClipChanged runs only when SetProperty reports a change.
            if (SetProperty(ref m_selectedLaps, value ?? []))
                OnClipChanged();
        }
    }

    public ClipRegion ClipRegion
    {
        get => m_clipRegion;
        set
        {
            if (SetProperty(ref m_clipRegion, value))
                OnClipChanged();
        }
    }

    public OverlayGroupTag OverlayType
    {
        get => m_overlayType;
        set
        {
            // The layout change starts without being awaited. It happens only when the primary
            // overlay view model is the concrete AnalysisOverlayViewModel.
            if (SetProperty(ref m_overlayType, value) && VideoAnalysisViewModel.PrimaryAnalysisOverlayViewModel is AnalysisOverlayViewModel overlayViewModel)
                _ = overlayViewModel.ChangeOverlayLayoutAsync(value);
        }
    }

    public TimeSpan OutingDuration { get => m_outingDuration; private set => SetProperty(ref m_outingDuration, value); }

    public long EstimatedExportSize { get => m_estimatedExportSize; private set => SetProperty(ref m_estimatedExportSize, value); }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The window's own session takes the saved settings (unit scheme, time regions) first.
        var outing = m_initialSettings.Outing;
        await m_analysisSession.InitializeAsync(cancellationToken).ConfigureAwait(false);
        await m_analysisSession.UpdatePrimarySpanAsync(outing, cancellationToken).ConfigureAwait(false);

        // Relies on UpdatePrimarySpanAsync having set the primary span.
        var outingDataProvider = m_analysisSession.PrimarySpan.Value!.OutingDataProvider;
        // Laps are numbered from 1 in time-region order. Every lap whose duration equals the
        // minimum is marked fastest. For durations 92 s, 90 s and 90 s, laps 2 and 3 are both
        // fastest. With no laps, the list is empty and fastestLap stays zero.
        var laps = outingDataProvider.PrimaryTimeRegions.Value.Where(r => r.Type == TimeRegionType.Lap).ToList();
        var fastestLap = laps.Count > 0 ? laps.Min(r => r.Duration) : TimeSpan.Zero;
        OutingLaps = [.. laps.Select((r, i) => new LapItem(i + 1, r, r.Duration == fastestLap))];
        OutingDuration = outingDataProvider.Duration;

        // The range the workspace showed picks the starting clip: one of the laps, or the outing.
        var initialLap = OutingLaps.FirstOrDefault(l => m_initialSettings.Lap is { } range && l.SourceTimeRegion.Start == range.Start && l.SourceTimeRegion.End == range.End);
        // A lap matches only if its start and end equal the saved range exactly. With no match, or
        // no saved lap, nothing is selected and the whole outing is the clip. The fields are
        // written directly so the setters' OnClipChanged does not run yet, and the notifications
        // are raised by hand.
        m_selectedLaps = initialLap is null ? [] : [initialLap];
        m_clipRegion = initialLap is null ? ClipRegion.EntireOuting : ClipRegion.SelectedLaps;
        NotifyPropertyChanged(nameof(SelectedLaps));
        NotifyPropertyChanged(nameof(ClipRegion));

        await base.OnInitializeAsync(cancellationToken).ConfigureAwait(false);
        // Applies the starting clip to the preview range, the cursor and the size estimate.
        OnClipChanged();
        OverlayType = m_initialSettings.OverlayTag;

        IsInitialised = true;
    }

    protected override async Task OnUninitializeAsync(CancellationToken cancellationToken)
    {
        // Stops any running export before the children are uninitialised.
        m_exportCancellation?.Cancel();
        await base.OnUninitializeAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The time range the clip region gives: null for the entire outing, and an empty range for
    /// selected laps with none selected.
    /// </summary>
    private ITimeRange? GetExportRange()
    {
        switch (ClipRegion)
        {
            // When there are no laps, no lap is fastest, so this case falls to the default and the
            // whole outing is used.
            case ClipRegion.FastestLap when OutingLaps.FirstOrDefault(l => l.IsFastest) is { } fastest:
                return fastest.SourceTimeRegion;
            case ClipRegion.SelectedLaps when SelectedLaps.Count > 0:
                // The range runs from the lowest-numbered selected lap's start to the
                // highest-numbered one's end, so it includes any gaps. Selecting laps 2 and 4
                // exports lap 3 as well.
                var ordered = SelectedLaps.OrderBy(l => l.Number).ToList();
                return m_timeRangeFactory(ordered[0].SourceTimeRegion.Start, ordered[^1].SourceTimeRegion.End);
            case ClipRegion.SelectedLaps:
                // With nothing selected, the clip is a zero-length range at the start, not the
                // whole outing.
                return m_timeRangeFactory(TimeSpan.Zero, TimeSpan.Zero);
            default:
                return null;
        }
    }

    /// <summary>
    /// The preview plays the clip, and the size estimate follows it.
    /// </summary>
    private void OnClipChanged()
    {
        // Before initialisation sets the primary span, a clip change does nothing.
        if (m_analysisSession.PrimarySpan.Value is not { } span)
        {
            return;
        }

        // A null export range means the whole outing. The preview spans zero to OutingDuration,
        // but the export itself is given null.
        var range = GetExportRange() ?? m_timeRangeFactory(TimeSpan.Zero, OutingDuration);
        // Playback is stopped before the range moves, and the cursor goes to the clip's start.
        span.PlaybackController.Stop();
        span.OutingDataSpan.Range.Value = range;
        span.OutingDataSpan.Cursor = range.Start;

        try
        {
            EstimatedExportSize = m_exportSizeCalculator.CalculateAproximateSize(m_initialSettings.Outing, range);
        }
        catch (ExportException exception)
        {
            // A failed estimate is logged as a warning and the size reads 0, which is also the
            // figure the free-space check in RunExportAsync then uses.
            m_logger.Log(LogSeverity.Warning, exception.Message, nameof(OnClipChanged));
            EstimatedExportSize = 0;
        }
    }

    [RelayCommand]
    private async Task RunExportAsync()
    {
        // A second run is ignored while an export is in progress.
        if (IsExporting)
        {
            return;
        }

        var outing = m_initialSettings.Outing;
        // The default file is named after the video source and placed beside it. With no source,
        // Path.GetDirectoryName gives null, so the prompt opens at an empty folder with the name
        // "-export.mp4".
        var source = m_videoSourceService.TryGetVideoSource(outing.Id)?.Source;
        using var cancellation = new System.Threading.CancellationTokenSource();
        m_exportCancellation = cancellation;

        try
        {
            var exportPath = await m_fileSystemService.PromptForNewFileLocationAsync(
                Path.GetDirectoryName(source) ?? string.Empty,
                $"{Path.GetFileNameWithoutExtension(source)}-export.mp4",
                cancellation.Token).ConfigureAwait(false);
            // Null means the prompt was dismissed. The finally block still clears the cancellation
            // source.
            if (exportPath is null)
            {
                return;
            }

            // Checks the volume of the chosen file's folder against the current size estimate.
            if (!m_fileSystemService.VolumeContainsSufficientFreeSpace(Path.GetDirectoryName(Path.GetFullPath(exportPath))!, EstimatedExportSize))
            {
                await m_dialogService.ShowNonFatalErrorDialogAsync(
                    Strings.Pages_Export_Processing_NotEnoughSpace_Title,
                    Strings.Pages_Export_Processing_NotEnoughSpace_Message).ConfigureAwait(false);
                return;
            }

            // The progress state is reset before IsExporting turns on, so the window never shows
            // the previous export's figures.
            var estimator = m_remainingTimeEstimatorFactory();
            ExportDestination = exportPath;
            Progress = 0;
            EstimatedExportTimeRemaining = null;
            IsComplete = false;
            IsExporting = true;

            await m_exportService.OverlayAsync(
                outing,
                OverlayType,
                exportPath,
                progress =>
                {
                    estimator.Progress = progress;
                    // The service reports a fraction, which is scaled to the 0 to 100 range, so
                    // 0.25 shows as 25.
                    Progress = progress * 100;
                    EstimatedExportTimeRemaining = estimator.EstimatedRemainingTime;
                },
                GetExportRange(),
                cancellation.Token).ConfigureAwait(false);

            // Set only when the export finishes without an exception or a cancellation.
            IsComplete = true;
        }
        catch (OperationCanceledException)
        {
            // A cancellation is logged as information and shows no dialog.
            m_logger.Log(LogSeverity.Information, "Export cancelled.", nameof(RunExportAsync));
        }
        catch (Exception exception)
        {
            m_logger.LogException(exception);
            await m_dialogService.ShowNonFatalErrorDialogAsync(exception).ConfigureAwait(false);
        }
        finally
        {
            m_exportCancellation = null;
            IsExporting = false;
        }
    }

    [RelayCommand]
    private async Task CancelExportAsync()
    {
        // After cancelling, waits on the export command's running task, so this command finishes
        // only once the export has unwound.
        m_exportCancellation?.Cancel();
        if (RunExportCommand.ExecutionTask is { } export)
        {
            await export.ConfigureAwait(false);
        }
    }

    [RelayCommand]
    private void OpenFolder()
    {
        // Does nothing until an export has been given a destination.
        if (!string.IsNullOrEmpty(ExportDestination))
        {
            m_fileSystemService.OpenDirectory(ExportDestination);
        }
    }

    [RelayCommand]
    private void Close()
    {
        // Cancels any running export, then closes the first window that is an ExportWindow.
        m_exportCancellation?.Cancel();
        if (m_application.Windows.FirstOrDefault(w => w is ExportWindow) is { } window)
        {
            m_application.CloseWindow(window);
        }
    }

    [RelayCommand]
    private void PausePreviewPlayback()
    {
        // Does nothing when the session has no primary span.
        m_analysisSession.PrimarySpan.Value?.PlaybackController.Pause();
    }
}
