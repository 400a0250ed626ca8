using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.Apps.Services;
using GalriRa.Tags.Schema;

using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.ViewModels;

namespace GalriRa.Apps.ViewModels.Analysis.Video
{
  /// <summary>
  /// Represents a base implementation of <see cref="IVideoAnalysisViewModel"/>.
  /// </summary>
  public abstract class VideoAnalysisViewModel : InitializableAnalysisBaseViewModel, IVideoAnalysisViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="VideoAnalysisViewModel"/> class.
    /// </summary>
    /// <param name="primaryVideoViewModel">An <see cref="IPrimaryVideoViewModel"/> associated with the primary span.</param>
    /// <param name="playbackViewModel">An <see cref="IPlaybackViewModel"/>.</param>
    /// <param name="analysisSession">The current <see cref="IAnalysisSession" />.</param>
    /// <param name="dispatcher">An <see cref="Qualefen.Threading.IDispatcher" /> used to marshal onto the UI thread.</param>
    /// <param name="logger">An <see cref="ILogger" /> for logging.</param>
    /// <param name="semaphoreSlimFactory">The <see cref="Qualefen.Threading.ISemaphoreSlim"/> factory to be used.</param>
    /// <param name="cancellationSynchronizerFactory">The <see cref="Qualefen.Threading.ICancellationSynchronizer"/> factory to be used.</param>
    protected VideoAnalysisViewModel([ValidatedNotNull] IPrimaryVideoViewModel primaryVideoViewModel, [ValidatedNotNull] IPlaybackViewModel playbackViewModel, [ValidatedNotNull] System.Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] System.Lazy<Qualefen.Threading.IDispatcher> dispatcher, [ValidatedNotNull] System.Lazy<ILogger> logger, [ValidatedNotNull] System.Func<Qualefen.Threading.ISemaphoreSlim> semaphoreSlimFactory, [ValidatedNotNull] System.Func<Qualefen.Threading.ICancellationSynchronizer> cancellationSynchronizerFactory)
      : base(analysisSession, dispatcher, logger, semaphoreSlimFactory, cancellationSynchronizerFactory)
    {
      // Both children are required and owned as children, so their lifecycle follows this
      // view-model.
      this.PrimaryVideoViewModel = primaryVideoViewModel.ThrowIfNull(nameof(primaryVideoViewModel));
      this.PlaybackViewModel = playbackViewModel.ThrowIfNull(nameof(playbackViewModel));

      // Adding children ties their initialisation and disposal to this view-model.
      this.AddChild(this.PrimaryVideoViewModel);
      this.AddChild(this.PlaybackViewModel);
    }

    /// <inheritdoc />
    public IPrimaryVideoViewModel PrimaryVideoViewModel { get; }

    /// <inheritdoc />
    public abstract IDatumVideoViewModel DatumVideoViewModel { get; }

    /// <inheritdoc />
    public abstract IAnalysisOverlayViewModel PrimaryAnalysisOverlayViewModel { get; }

    /// <inheritdoc />
    public abstract IAnalysisOverlayViewModel DatumAnalysisOverlayViewModel { get; }

    /// <inheritdoc />
    public IPlaybackViewModel PlaybackViewModel { get; }
  }
}
