using Qualefen;
using Qualefen.Attributes;
using Qualefen.Input;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Presenter.Contexts;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// A view model for media playback.
    /// </summary>
    public class PlaybackViewModel : AnalysisBaseViewModel, IPlaybackViewModel
    {
        #region Fields

        private IPlaybackController m_playbackController;
        private IPlayable m_driverController;
        private bool m_driverIsActive;
        private bool m_driverIsRegistered;
        private bool m_isDisposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewModel"/> class.
        /// </summary>
        /// <param name="commandFactory">The command factory to create commands.</param>
        /// <param name="analysisSession">The analysis session for which the view model should be created.</param>
        /// <param name="dispatcher">The dispatcher that should be used by the view model.</param>
        /// <param name="logger">The logger that should be used by the view model.</param>
        /// <param name="semaphoreFactory">The factory that should be used to create semaphore instances.</param>
        /// <param name="cancellationSynchronizerFactory">The factory that should be used to create cancellation synchronizer instances.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="commandFactory "/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="analysisSession "/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="dispatcher "/> is null.</exception>
        [Obsolete("ViewModels should only be created through Autofac")]
        public PlaybackViewModel(
            [ValidatedNotNull] ICommandFactory commandFactory,
            [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            Qualefen.Extensions.ThrowHelper.ThrowIfNull(commandFactory);

            // Set up commands
            PlayCommand = commandFactory.Create(Play);
            StopCommand = commandFactory.Create(Stop);
            PauseCommand = commandFactory.Create(Pause);
            PlayPauseCommand = commandFactory.Create(PlayPause);
            FastForwardCommand = commandFactory.Create(FastForward);
            RewindCommand = commandFactory.Create(Rewind);
        }

        #endregion

        #region Dispose

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                // Set to null to unregister driver (if assigned)
                DriverController = null;

                // Unregister from current playback controller (if possible)
                if (PlaybackController is IPlaybackController playbackController)
                {
                    playbackController.StateChanged -= PlaybackController_StateChanged;
                    playbackController.PositionChanged -= PlaybackController_PositionChanged;
                    playbackController.RateChanged -= PlaybackController_RateChanged;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// A <see cref="Qualefen.Playback.IPlaybackController"/> to playback the media files.
        /// </summary>
        public IPlaybackController PlaybackController
        {
            // Null while uninitialized or when the primary context has no controller; all
            // dependent properties fall back to defaults then.
            get => m_playbackController;
            private set
            {
                // SetProperty returns false for the same instance, so the dependent notifications
                // are raised only on a real change.
                if (SetProperty(ref m_playbackController, value))
                {
                    // Notify all properties that changed as the source changed
                    NotifyPropertyChanged(nameof(Position));
                    // Every value below is read through the controller, so swapping controllers
                    // changes them all without any event firing.
                    NotifyPropertyChanged(nameof(RelativePosition));
                    NotifyPropertyChanged(nameof(Rate));
                    NotifyPropertyChanged(nameof(Duration));
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IPlayable"/> that is associated with the
        /// currently active driver.
        /// </summary>
        /// <remarks>
        /// The driver controller can be used to seek in the video, but it will
        /// not be played so that the playback rate will always match the replay scalar.
        /// </remarks>
        [Obsolete("Use VideoViewModel instead.")]
        public IPlayable DriverController
        {
            get => m_driverController;
            set
            {
                // Reference comparison; assigning the same instance again does nothing and raises
                // no notification.
                if (m_driverController != value)
                {
                    // Keeps the current active flag, so a new driver is registered with the
                    // controller straight away if the driver is active.
                    UpdateDriverControllerAndDriverIsRegistered(value, m_driverIsActive);

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the driver is active.
        /// </summary>
        /// <remarks>
        /// Changing the value of this property to a new value will cause the
        /// driver to be registered/unregistered from the playback controller
        /// automatically.
        /// </remarks>
        [Obsolete("Use VideoViewModel instead.")]
        public bool DriverIsActive
        {
            get => m_driverIsActive;
            set
            {
                // Update property and driver status (if possible)
                if (SetProperty(ref m_driverIsActive, value))
                {
                    // The existing driver is unregistered and registered again according to the
                    // new flag.
                    UpdateDriverControllerAndDriverIsRegistered(m_driverController, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current media position.
        /// </summary>
        public TimeSpan Position
        {
            // With no controller the position reads zero and writes are silently dropped.
            get => PlaybackController?.Position ?? TimeSpan.Zero;
            set => PlaybackController?.Seek(value);
        }

        /// <summary>
        /// Gets or sets the relative current media position.
        /// </summary>
        public TimeSpan RelativePosition
        {
            // The offset from the range start is returned as an absolute value; for example, a
            // range starting at 10 s with a position of 7 s reads 3 s, not -3 s.
            get => (Position - (PlaybackController?.Range.Start ?? TimeSpan.Zero)).Duration();
            // Inverse of the getter for positions past the range start: with a range start of 10
            // s, a value of 5 s seeks to 15 s.
            set => Position = value + (PlaybackController?.Range.Start ?? TimeSpan.Zero);
        }

        /// <summary>
        /// Gets the rate at which the media is played.
        /// </summary>
        public PlaybackRate Rate
        {
            // Without a controller, ForwardRealtime is reported and setting the rate has no effect.
            get => PlaybackController?.Rate ?? PlaybackRate.ForwardRealtime;
            private set
            {
                if (PlaybackController is not null)
                {
                    PlaybackController.Rate = value;
                }
            }
        }

        /// <summary>
        /// Gets the total media duration.
        /// </summary>
        public TimeSpan Duration => PlaybackController?.Duration ?? TimeSpan.Zero;

        /// <summary>
        /// Gets the current playback state.
        /// </summary>
        public PlaybackState State => PlaybackController?.State ?? PlaybackState.Paused;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the playback command.
        /// </summary>
        public ICommand PlayCommand { get; }
        /// <summary>
        /// The rate is reset before playing, so playback after a fast-forward or rewind always
        /// resumes at normal speed.
        /// </summary>
        internal void Play()
        {
            // Make sure the playback resumes at normal speed.
            Rate = PlaybackRate.ForwardRealtime;

            // Play, if not already playing
            if (State is not PlaybackState.Playing)
            {
                PlaybackController?.Play();
            }
        }

        /// <summary>
        /// Gets the stop command.
        /// </summary>
        public ICommand StopCommand { get; }
        /// <summary>
        /// Stop happens before the rate reset, so the controller is already stopped when the rate
        /// changes.
        /// </summary>
        internal void Stop()
        {
            PlaybackController?.Stop();
            Rate = PlaybackRate.ForwardRealtime;
        }

        /// <summary>
        /// Gets the pause command.
        /// </summary>
        public ICommand PauseCommand { get; }
        internal void Pause()
        {
            PlaybackController?.Pause();
        }

        /// <summary>
        /// Gets the play/pause command.
        /// </summary>
        public ICommand PlayPauseCommand { get; }
        /// <summary>
        /// Any state other than Playing, including Stopped and Paused, leads to Play.
        /// </summary>
        internal void PlayPause()
        {
            if (State is PlaybackState.Playing)
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        /// <summary>
        /// Gets the fast forward command.
        /// </summary>
        public ICommand FastForwardCommand { get; }
        /// <summary>
        /// Steps the forward rate up to ForwardEightTimes and then wraps back to ForwardRealtime. Any
        /// other rate, including every reverse rate, also goes to ForwardRealtime.
        /// </summary>
        internal void FastForward()
        {
            Rate = Rate switch
            {
                PlaybackRate.ForwardRealtime => PlaybackRate.ForwardTwoTimes,
                PlaybackRate.ForwardTwoTimes => PlaybackRate.ForwardFourTimes,
                PlaybackRate.ForwardFourTimes => PlaybackRate.ForwardEightTimes,
                _ => PlaybackRate.ForwardRealtime,
            };
        }

        /// <summary>
        /// Gets the rewind command.
        /// </summary>
        public ICommand RewindCommand { get; }
        /// <summary>
        /// Steps the reverse rate from BackRealtime up to BackEightTimes and then wraps back to
        /// BackRealtime. Any forward rate jumps to BackRealtime.
        /// </summary>
        internal void Rewind()
        {
            Rate = Rate switch
            {
                PlaybackRate.BackRealtime => PlaybackRate.BackTwoTimes,
                PlaybackRate.BackTwoTimes => PlaybackRate.BackFourTimes,
                PlaybackRate.BackFourTimes => PlaybackRate.BackEightTimes,
                _ => PlaybackRate.BackRealtime,
            };
        }

        #endregion

        #region Override

        /// <inheritdoc />
        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, GalriRa.Tags.Schema.UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            // A primary context with no controller, or a null primary, is handled as detaching the
            // controller.
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            // Update internal playback controller
            Update(primary?.PlaybackController);
        }

        /// <inheritdoc />
        protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken)
        {
            // Detaching unsubscribes the events and unregisters the driver from the old
            // controller.
            await base.OnUninitializeAsync(primary, datum, cancellationToken).ConfigureAwait(false);

            // Reset active playback controller (because we are no longer initialized)
            Update(null);
        }

        /// <inheritdoc />
        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
        {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

            // Update internal playback controller
            Update(newPrimary?.PlaybackController);
        }

        #endregion

        #region Internal Logic

        /// <summary>
        /// Order matters: the driver is unregistered while the old controller is still current,
        /// events are moved, the new controller is stored, and only then is the driver registered
        /// on it.
        /// </summary>
        private void Update(IPlaybackController newPlaybackController)
        {
            // Store for unregistering
            var oldPlaybackController = PlaybackController;

            // Do nothing if the same playback controller is to be set
            if (oldPlaybackController == newPlaybackController) { return; }

            // Unregister driver and remove current driver status
            bool driverIsRegistered = m_driverIsRegistered;
            // The old registration flag is saved first, because this call clears it while
            // unregistering from the old controller.
            UpdateDriverControllerAndDriverIsRegistered(m_driverController, false);

            // Unregister from current playback controller (if possible)
            if (oldPlaybackController is not null)
            {
                oldPlaybackController.StateChanged -= PlaybackController_StateChanged;
                oldPlaybackController.PositionChanged -= PlaybackController_PositionChanged;
                oldPlaybackController.RateChanged -= PlaybackController_RateChanged;
            }

            // Store new as active playback controller
            PlaybackController = newPlaybackController;

            // Register to new playback controller (if possible)
            if (newPlaybackController is not null)
            {
                // Subscribed only after PlaybackController is set, so handlers read the new
                // controller.
                newPlaybackController.StateChanged += PlaybackController_StateChanged;
                newPlaybackController.PositionChanged += PlaybackController_PositionChanged;
                newPlaybackController.RateChanged += PlaybackController_RateChanged;
            }

            // Set driver to new controller and register, if it was in that state before
            UpdateDriverControllerAndDriverIsRegistered(m_driverController, driverIsRegistered);
        }

        /// <summary>
        /// Unregistering uses the old driver and flag, and registering uses the new ones, both
        /// against the current PlaybackController. With a null controller both steps do nothing,
        /// but the fields are still updated.
        /// </summary>
        private void UpdateDriverControllerAndDriverIsRegistered(IPlayable driverController, bool driverIsRegistered)
        {
            // Unregister driver (if available)
            if ((m_driverIsRegistered ? m_driverController : null) is IPlayable playable)
            {
                // Unregistering is done only when the driver was marked as registered.
                PlaybackController?.Unregister(playable);
            }

            // Update properties
            m_driverController = driverController;
            m_driverIsRegistered = driverIsRegistered;

            // Register driver (if available)
            if ((m_driverIsRegistered ? m_driverController : null) is IPlayable playable2)
            {
                PlaybackController?.Register(playable2);
                // The driver is registered and activated together; only a driver that is both
                // present and flagged gets here.
                PlaybackController?.ActivateDriver(playable2);
            }
        }

        /// <summary>
        /// Handlers only raise notifications; values are read from the controller when the view
        /// asks for them.
        /// </summary>
        private void PlaybackController_StateChanged(object sender, ValueEventArgs<PlaybackState> e)
        {
            NotifyPropertyChanged(nameof(State));
        }

        private void PlaybackController_PositionChanged(object sender, ValueEventArgs<PositionChangedEventArgsValue> e)
        {
            // Update exposed property values
            NotifyPropertyChanged(nameof(Position));
            // Both properties come from the controller position, so both are raised.
            NotifyPropertyChanged(nameof(RelativePosition));
        }

        private void PlaybackController_RateChanged(object sender, ValueEventArgs<PlaybackRate> e)
        {
            NotifyPropertyChanged(nameof(Rate));
        }

        #endregion
    }
}
