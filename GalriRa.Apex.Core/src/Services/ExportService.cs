/*
 * Exports an outing's video with an overlay drawn on it. OverlayAsync resolves an overlay scope
 * for the outing, builds a data provider repository for the session's primary span, and connects a
 * layout container to it. It then runs the scope's video overlayer on the outing's video source,
 * writing to exportPath. While that runs, each frame-time change moves the primary span's cursor.
 * The overlayer is kept in a field so that both the finally block and Dispose can detach that
 * handler.
 */
using GalriRa.Apps.Services;
using GalriRa.UI.Video;
using GalriRa.Apps.Sessions;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// Handles the export activity of the app.
/// </summary>
public class ExportService : IExportService
{
    private readonly DatumOverlayAnalysisDataProviderRepositoryFactory m_dataProviderRepositoryFactory;
    private readonly IAnalysisSession m_analysisSession;
    private readonly IOverlayScopeResolver m_overlayScopeResolver;
    private readonly IVideoSourceService m_videoSourceService;
    /// <summary>
    /// This is the overlayer from the latest OverlayAsync call, and it stays null until the first
    /// export gets that far.
    /// </summary>
    private IVideoOverlayer? m_videoOverlayer;
    private bool m_isDisposed;

    /// <summary>
    /// Constructs a new instance of the <see cref="ExportService"/> class.
    /// </summary>
    /// <param name="dataProviderRepositoryFactory">
    /// A factory object that can be used to construct instances of datum analysis data provider repositories.
    /// </param>
    /// <param name="analysisSession">The app analysis session.</param>
    /// <param name="overlayScopeResolver">
    /// The overlay scope resolver instance.
    /// </param>
    /// <param name="videoSourceService">
    /// The video source service instance.
    /// </param>
    public ExportService(
        DatumOverlayAnalysisDataProviderRepositoryFactory dataProviderRepositoryFactory,
        IAnalysisSession analysisSession,
        IOverlayScopeResolver overlayScopeResolver,
        IVideoSourceService videoSourceService)
    {
        m_dataProviderRepositoryFactory = dataProviderRepositoryFactory;
        m_analysisSession = analysisSession;
        m_overlayScopeResolver = overlayScopeResolver;
        m_videoSourceService = videoSourceService;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    protected virtual void Dispose(bool disposing)
    {
        // The flag makes a second Dispose do nothing; only the event handler is detached, and the
        // overlayer itself is left alone.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            if (m_videoOverlayer is not null)
            {
                m_videoOverlayer.CurrentFrameTime.ValueChanged -= CurrentFrameTime_ValueChanged;
            }
        }
    }

    /// <inheritdoc />
    public async Task OverlayAsync(
        IOuting outing,
        OverlayGroupTag overlayGroupTag,
        string exportPath,
        Action<double> progressUpdate,
        ITimeRange? timeRange = null,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // If no scope resolves, an ExportException is thrown before anything is subscribed.
            if (!m_overlayScopeResolver.TryResolve(outing, out Owned<IOverlayScope>? overlayScope))
            {
                throw new ExportException("Unable to resolve the overlay scope for the current outing.");
            }

            // The scope is disposed after the inner repository and container, whether the overlay
            // finishes, fails or is cancelled.
            using (overlayScope)
            {
                using Owned<IOverlayAnalysisDataProviderRepository> dataProviderRepository = m_dataProviderRepositoryFactory.Invoke(m_analysisSession.PrimarySpan.Value, null);

                using Owned<IOverlayLayoutContainer> container = overlayScope.Value.GetContainerFactory(overlayGroupTag).Create(false);
                // Connecting the container to the repository gives the overlay layouts the primary
                // span's data.
                container.Value.Connect(dataProviderRepository.Value);

                // The overlayer is stored before subscribing, so the finally block can detach it
                // even if a later step throws.
                m_videoOverlayer = overlayScope.Value.GetVideoOverlayer();
                m_videoOverlayer.CurrentFrameTime.ValueChanged += CurrentFrameTime_ValueChanged;

                // A missing video source throws here, after the subscription; the finally block
                // still detaches the handler.
                IVideoSource videoSource = m_videoSourceService.TryGetVideoSource(outing.Id) ?? throw new ExportException("Unable to find the video source for the specified outing.");

                // Progress<double> calls progressUpdate on the synchronization context captured
                // when it is created here, or on the thread pool if there is none.
                await m_videoOverlayer.OverlayAsync(
                    videoSource.Source,
                    exportPath,
                    container.Value,
                    new Progress<double>(progressUpdate),
                    timeRange,
                    cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            // This runs on success, failure and cancellation alike.
            if (m_videoOverlayer is not null)
            {
                m_videoOverlayer.CurrentFrameTime.ValueChanged -= CurrentFrameTime_ValueChanged;
            }
        }
    }

    private void CurrentFrameTime_ValueChanged(object? sender, ValueChangedEventArgs<TimeSpan> e)
    {
        // Each new frame time becomes the span's cursor; for example, a frame at 1 min 30 s sets
        // Cursor to 00:01:30, so the session follows the frame being exported.
        m_analysisSession.PrimarySpan.Value.OutingDataSpan.Cursor = e.NewValue;
    }
}
