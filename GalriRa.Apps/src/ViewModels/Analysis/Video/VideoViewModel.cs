using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.Apps.Services;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using GalriRa.UI.Video;

using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.Threading;
using Qualefen.ViewModels;

namespace GalriRa.Apps.ViewModels.Analysis.Video
{
  /// <summary>
  /// Represents a base implementation of <see cref="IVideoViewModel"/>.
  /// </summary>
  public abstract class VideoViewModel : AnalysisBaseViewModel, IVideoViewModel
  {
    #region Fields
    private readonly IVideoSourceService m_videoSourceService;
    private bool m_disposed;
    private bool m_isRefreshing;
    private bool m_videoConfirmedUnavailable;
    private IVideoSource m_videoSource;
    private IPlayable m_videoController;
    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="VideoViewModel"/> class.
    /// </summary>
    /// <param name="analysisSession">The current <see cref="IAnalysisSession" />.</param>
    /// <param name="dispatcher">An <see cref="IDispatcher" /> used to marshal onto the UI thread.</param>
    /// <param name="logger">An <see cref="ILogger" /> for logging.</param>
    /// <param name="semaphoreFactory">The <see cref="ISemaphoreSlim"/> factory to be used.</param>
    /// <param name="cancellationSynchronizerFactory">The <see cref="ICancellationSynchronizer"/> factory to be used.</param>
    /// <param name="videoSourceService">The <see cref="IVideoSourceService"/> used.</param>
    protected VideoViewModel(Lazy<IAnalysisSession> analysisSession, Lazy<IDispatcher> dispatcher, Lazy<ILogger> logger, Func<ISemaphoreSlim> semaphoreFactory, Func<ICancellationSynchronizer> cancellationSynchronizerFactory, IVideoSourceService videoSourceService)
      : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
    {
      m_videoSourceService = videoSourceService.ThrowIfNull(nameof(videoSourceService));
    }

    #endregion // Constructors

    #region Methods

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
      // Stops the video once before base disposal, while the controller is still usable.
      if(disposing && !m_disposed)
      {
        m_disposed = true;

        this.VideoController?.Stop();
      }

      base.Dispose(disposing);
    }

    /// <inheritdoc />
    protected override ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken)
    {
      // Cleared so a later initialisation does not show a stale "no video" state before the lookup
      // finishes.
      this.VideoConfirmedUnavailable = false;

      return base.OnUninitializeAsync(primary, datum, cancellationToken);
    }

    /// <summary>
    /// Provides logic to be invoked when a context span changed.
    /// </summary>
    /// <param name="oldSpan">The previous <see cref="IOutingDataSpanContext"/>.</param>
    /// <param name="newSpan">The new <see cref="IOutingDataSpanContext"/>.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/>.</param>
    protected async Task OnSpanChangedAsync(IOutingDataSpanContext oldSpan, IOutingDataSpanContext newSpan, CancellationToken cancellationToken)
    {
      var outing = newSpan?.Outing;

      try
      {
        // Set as refreshing to show in the UI.
        this.IsRefreshing = true;

        // Lets derived classes move range subscriptions from the old span to the new one before
        // the source changes.
        this.SubscribeToRangeChanges(oldSpan, newSpan);

        // A different context is associated with a different playback controller obviously.
        var playbackController = this.AnalysisSession.PrimarySpan.Value?.PlaybackController;

        // Clearing the source before swapping controllers stops the old video from binding to the
        // new controller.
        if(this.PlaybackController != playbackController)
        {
          this.VideoSource = null;
          this.PlaybackController = playbackController;
        }

        var videoSource = default(IVideoSource);
        if(outing != null)
        {
          // Get the video source for this outing.
          videoSource = m_videoSourceService.TryGetVideoSource(outing.Id);
          // The hook runs before VideoSource is set, so it still sees the previous source.
          if(videoSource == null)
          {
            await this.OnNoVideoSouceAsync().ConfigureAwait(false);
          }
        }

        this.VideoSource = videoSource;
        // Also true when there is no outing, so a missing span reads as unavailable video.
        this.VideoConfirmedUnavailable = videoSource == null;
      }
      finally
      {
        // Cleared in finally so a failed lookup or cancellation does not leave the UI refreshing.
        this.IsRefreshing = false;
      }
    }

    /// <summary>
    /// Provides logic to be invoked when the <see cref="UpdatePlaybackControllerRegistration(bool, CancellationToken)"/> method is called.
    /// </summary>
    /// <param name="shouldInitialize">Whether to initialize the view model. If this is <see langword="false" /> we should instead attempt to unitialize the playback controller.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/>.</param>
    protected abstract void UpdatePlaybackControllerRegistration(bool shouldInitialize = true, CancellationToken cancellationToken = default);

    /// <summary>
    /// Provides logic to be invoked when the span changes, to subscribe to its range changes.
    /// </summary>
    /// <param name="oldValue">The previous <see cref="IOutingDataSpanContext"/>.</param>
    /// <param name="newValue">The new <see cref="IOutingDataSpanContext"/>.</param>
    protected virtual void SubscribeToRangeChanges(IOutingDataSpanContext oldValue, IOutingDataSpanContext newValue)
    {
    }

    /// <summary>
    /// Provides logic to be invoked when no video source could be found.
    /// </summary>
    /// <returns>A <see cref="ValueTask"/>.</returns>
    protected virtual ValueTask OnNoVideoSouceAsync() => default;

    #endregion // Methods

    #region Properties

    /// <summary>
    /// Gets the <see cref="IPlaybackController"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Playback", Justification = "Playback refers to a common term within the media context.")]
    protected IPlaybackController PlaybackController { get; set; }

    /// <summary>
    /// Gets a value indicating whether the receiver is disposed.
    /// </summary>
    protected bool IsDisposed => m_disposed;

    /// <inheritdoc />
    public bool IsRefreshing
    {
      get => m_isRefreshing;
      protected set => this.SetProperty(ref m_isRefreshing, value);
    }

    /// <inheritdoc />
    public bool VideoConfirmedUnavailable
    {
      get => m_videoConfirmedUnavailable;
      protected set => this.SetProperty(ref m_videoConfirmedUnavailable, value);
    }

    /// <inheritdoc />
    public IVideoSource VideoSource
    {
      get => m_videoSource;
      protected set => this.SetProperty(ref m_videoSource, value);
    }

    /// <inheritdoc />
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Controller", Justification = "Controller refers to a media controller.")]
    public IPlayable VideoController
    {
      get => m_videoController;
      set
      {
        // Re-registers only when the controller actually changes, avoiding repeated register and
        // unregister on identical assignments.
        if(this.SetProperty(ref m_videoController, value))
        {
          this.UpdatePlaybackControllerRegistration();
        }
      }
    }

    #endregion // Properties
  }
}
