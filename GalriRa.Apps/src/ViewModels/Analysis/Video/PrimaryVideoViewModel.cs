/*
 * Keeps the primary span's video controller registered with that span's playback controller as the
 * span, the controller or the initialization state changes. On initialization and primary changes,
 * the base class first resolves the span's playback controller and video source, and then the
 * video controller is registered again. Uninitialization only unregisters. Each update runs under
 * a semaphore owned by this instance and first unregisters the playable it registered last, so at
 * most one playable from this instance is registered at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.Apps.Services;
using GalriRa.Tags.Schema;

using Qualefen;
using Qualefen.Attributes;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels.Analysis.Video
{
  /// <summary>
  /// <see cref="IPrimaryVideoViewModel"/> provides runtime behavior for the Video view model in the primary span.
  /// </summary>
  public class PrimaryVideoViewModel : VideoViewModel, IPrimaryVideoViewModel
  {
    /// <summary>
    /// Serializes registration updates, which come both from lifecycle calls and from the
    /// VideoController setter, which passes no token.
    /// </summary>
    private readonly ISemaphoreSlim m_semaphore;
    /// <summary>
    /// The playable this instance last registered, or null when there is none; it is read and
    /// written only while m_semaphore is held.
    /// </summary>
    private Qualefen.Playback.IPlayable m_playable;

    /// <summary>
    /// Initializes a new instance of the <see cref="PrimaryVideoViewModel"/> class.
    /// </summary>
    /// <param name="analysisSession">The current <see cref="IAnalysisSession" />.</param>
    /// <param name="dispatcher">An <see cref="IDispatcher" /> used to marshal onto the UI thread.</param>
    /// <param name="logger">An <see cref="ILogger" /> for logging.</param>
    /// <param name="semaphoreFactory">The <see cref="ISemaphoreSlim"/> factory to be used.</param>
    /// <param name="cancellationSynchronizerFactory">The <see cref="ICancellationSynchronizer"/> factory to be used.</param>
    /// <param name="videoSourceService">The <see cref="IVideoSourceService"/> used.</param>
    public PrimaryVideoViewModel([ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, [ValidatedNotNull] IVideoSourceService videoSourceService)
      : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory, videoSourceService)
    {
      m_semaphore = semaphoreFactory();
    }

    /// <inheritdoc />
    protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
    {
      await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);

      // Null is passed as the old span because nothing was subscribed before. This call sets
      // PlaybackController and VideoSource, which the registration below needs.
      await this.OnSpanChangedAsync(null, primary, cancellationToken).ConfigureAwait(false);

      this.UpdatePlaybackControllerRegistration(true, cancellationToken);
    }

    /// <inheritdoc />
    protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken)
    {
      await base.OnUninitializeAsync(primary, datum, cancellationToken).ConfigureAwait(false);

      // Passing false only removes the registered playable and registers nothing new.
      this.UpdatePlaybackControllerRegistration(false, cancellationToken);
    }

    /// <inheritdoc />
    protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
    {
      await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

      await this.OnSpanChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

      // Registers against the new span's playback controller; the previous playable is
      // unregistered first.
      this.UpdatePlaybackControllerRegistration(true, cancellationToken);
    }

    /// <inheritdoc />
    protected override void UpdatePlaybackControllerRegistration(bool shouldInitialize = true, CancellationToken cancellationToken = default)
    {
      // After disposal the base class has stopped the video controller, so no registration is
      // attempted.
      if(this.IsDisposed)
      {
        return;
      }

      try
      {
        using(m_semaphore.Enter(cancellationToken))
        {
          var playable = m_playable;

          if(playable != null)
          {
            // Unregisters from the controller held now, then clears the field so a repeated call
            // does nothing.
            this.PlaybackController?.Unregister(playable);

            m_playable = null;
          }

          // Registration needs a video source; when the span has none, the playable stays
          // unregistered.
          if(shouldInitialize && this.VideoSource != null)
          {
            var videoController = this.VideoController;

            if(videoController != null)
            {
              var playback = this.PlaybackController;

              if(playback != null)
              {
                playback.Register(videoController);
                playback.ActivateDriver(videoController);

                // Remembered so the next update can unregister it.
                m_playable = videoController;
              }
            }
          }
        }
      }
      catch(ObjectDisposedException ex)
      {
        // An ObjectDisposedException during the update is logged and swallowed, so lifecycle
        // callers never see it.
        this.Logger.LogException(ex);
      }
    }
  }
}
