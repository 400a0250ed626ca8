/*
 * The class is a bindable view that holds video playback settings and state, and turns public
 * calls such as Play, Pause, Stop and Seek into internal request events for whatever drives the
 * actual rendering. The renderer reports duration, position, primed state, aspect ratio and errors
 * back through the internal SetXFromRenderer and On... methods. Positions pushed by the renderer
 * are marked so they are not echoed back as seek requests. Moving Status into or out of NotReady
 * creates or disposes the IPlayable controller. A dispatcher timer raises UpdateStatus until
 * disposal, and SeekAsync hands out a task that completes when the player becomes primed, fails,
 * leaves the ready states or is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using GalriRa.UI.Video.Extensions;
using Microsoft.Maui.Controls;
using Qualefen;
using Qualefen.Data;
using Qualefen.Input;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.Threading;

namespace GalriRa.UI.Video.Controls
{
    /// <summary>
    /// Represents a video player.
    /// </summary>
    public class VideoPlayer: View, IDisposable
    {
#region Events

        /// <summary>
        /// Raised by SetDriver; the Status setter raises it with null when the player drops back to
        /// NotReady.
        /// </summary>
        internal event EventHandler<ValueEventArgs<VideoPlayer>> DriverChanged;
        internal event EventHandler PlayRequested;
        internal event EventHandler PauseRequested;
        internal event EventHandler<ValueEventArgs<TimeSpan>> PauseAtRequested;
        internal event EventHandler StopRequested;
        internal event EventHandler<TimeSpan> SeekRequested;
        /// <summary>
        /// Raised on every dispatcher timer tick and on demand by Update.
        /// </summary>
        internal event EventHandler UpdateStatus;
        /// <summary>
        /// Carries the audible volume rather than the stored one: muting reports Volume to 0,
        /// unmuting reports 0 to Volume, and volume edits while muted are not raised.
        /// </summary>
        internal event EventHandler<ValueChangedEventArgs<double>> VolumeChanged;
        public event EventHandler<ValueEventArgs<PositionChangedEventArgsValue>> PositionChanged;
        public event EventHandler<ValueEventArgs<PlaybackState>> StateChanged;
        public event EventHandler<ValueEventArgs<PlaybackRate>> RateChanged;
        public event EventHandler<PlaybackErrorEventArgs> PlaybackError;
        public event EventHandler             AspectRatioChanged;

#endregion

        /// <summary>
        /// Period of the status timer; 50 ms gives about 20 UpdateStatus events per second.
        /// </summary>
        private static readonly TimeSpan s_updateInterval          = TimeSpan.FromMilliseconds(50);
        /// <summary>
        /// Sentinel stored in m_currentAutonomousPositionChange when no renderer-reported position
        /// is waiting to be matched in OnPositionChanged.
        /// </summary>
        private static readonly TimeSpan s_noCurrentAutonomousPositionChange
                                                                   = TimeSpan.MaxValue;
        /// <summary>
        /// Backing list for SupportedRates; only forward realtime playback is listed.
        /// </summary>
        private static readonly IReadOnlyList<PlaybackRate> s_supportedRates
                                                                   = new[] { PlaybackRate.ForwardRealtime };

        /// <summary>
        /// Read-only key, so Controller can only be set inside this class, which happens in the
        /// Status setter.
        /// </summary>
        private static readonly BindablePropertyKey ControllerPropertyKey
            = BindableProperty.CreateReadOnly("Controller", typeof(IPlayable), typeof(VideoPlayer), default(IPlayable));

        public  static readonly BindableProperty ControllerProperty = ControllerPropertyKey.BindableProperty;

        public static readonly BindableProperty AreTransportControlsEnabledProperty
            = BindableProperty.Create("AreTransportControlsEnabled", typeof(bool), typeof(VideoPlayer), true);

        public static readonly BindableProperty SourceProperty
            = BindableProperty.Create("Source", typeof(IVideoSource), typeof(VideoPlayer));

        public static readonly BindableProperty AutoPlayProperty
                = BindableProperty.Create("AutoPlay", typeof(bool), typeof(VideoPlayer), false);

        private static readonly BindablePropertyKey StatusPropertyKey
            = BindableProperty.CreateReadOnly("Status", typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);

        public  static readonly BindableProperty StatusProperty = StatusPropertyKey.BindableProperty;

        /// <summary>
        /// Any Duration change recomputes TimeToEnd.
        /// </summary>
        private static readonly BindablePropertyKey DurationPropertyKey
            = BindableProperty.CreateReadOnly("Duration", typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero,
                propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer) bindable).OnDurationChanged());

        public  static readonly BindableProperty DurationProperty = DurationPropertyKey.BindableProperty;

        /// <summary>
        /// Two-way; every change runs OnPositionChanged, which decides whether the change is a user
        /// seek or a renderer update.
        /// </summary>
        public static readonly BindableProperty PositionProperty
            = BindableProperty.Create("Position", typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero,
                BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer) bindable).OnPositionChanged((TimeSpan) newValue));

        private static readonly BindablePropertyKey TimeToEndPropertyKey
            = BindableProperty.CreateReadOnly("TimeToEnd", typeof(TimeSpan), typeof(VideoPlayer), default(TimeSpan));

        public  static readonly BindableProperty TimeToEndProperty = TimeToEndPropertyKey.BindableProperty;

        /// <summary>
        /// A change to true completes any task handed out by SeekAsync.
        /// </summary>
        private static readonly BindablePropertyKey IsPrimedPropertyKey
            = BindableProperty.CreateReadOnly("IsPrimed", typeof(bool), typeof(VideoPlayer), default(bool),
                propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer) bindable).OnIsPrimedChanged((bool) newValue));

        public  static readonly BindableProperty IsPrimedProperty = IsPrimedPropertyKey.BindableProperty;

        public static readonly BindableProperty RateProperty
                = BindableProperty.Create("Rate", typeof(PlaybackRate), typeof(VideoPlayer), PlaybackRate.ForwardRealtime,
                        BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).OnRateChanged((PlaybackRate)newValue));

        /// <summary>
        /// Values are clamped to 0..1 before propertyChanged runs, so 1.5 is stored as 1 and -0.2
        /// as 0.
        /// </summary>
        public static readonly BindableProperty VolumeProperty
            = BindableProperty.Create("Volume", typeof(double), typeof(VideoPlayer), 1.0,
                BindingMode.TwoWay, coerceValue: (bindable, value) => Qualefen.Data.Math.Clamp(value, 0, 1),
                propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer) bindable).OnVolumeChanged((double) oldValue, (double) newValue));

        public static readonly BindableProperty IsMutedProperty
                = BindableProperty.Create("IsMuted", typeof(bool), typeof(VideoPlayer), false,
                        propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).OnMutedChanged((bool)newValue));

        /// <summary>
        /// 16:9 (about 1.778) until the renderer reports a ratio through OnAspectRatioChanged.
        /// </summary>
        private static readonly BindablePropertyKey AspectRatioPropertyKey
            = BindableProperty.CreateReadOnly("AspectRatio", typeof(double), typeof(VideoPlayer), 16d / 9);

        public  static readonly BindableProperty AspectRatioProperty = AspectRatioPropertyKey.BindableProperty;

        public static readonly BindableProperty ConstrainAudioChannelCountToDeviceCapabilitiesProperty
                = BindableProperty.Create("ConstrainAudioChannelCountToDeviceCapabilities", typeof(bool?), typeof(VideoPlayer));

        public static readonly BindableProperty PlaybackErrorCommandProperty
            = BindableProperty.Create("PlaybackErrorCommand", typeof(ICommand), typeof(VideoPlayer));

        public static readonly BindableProperty RequestAudioFocusProperty
            = BindableProperty.Create("RequestAudioFocus", typeof(bool), typeof(VideoPlayer), true);

        public static readonly BindableProperty SeekParametersProperty
                = BindableProperty.Create("SeekParameters", typeof(SeekParameters), typeof(VideoPlayer), SeekParameters.Exact);


        /// <summary>
        /// Set once by Dispose; the timer callback checks it to stop itself.
        /// </summary>
        private bool m_isDisposed;
        /// <summary>
        /// Last position pushed by the renderer, held only until the next OnPositionChanged
        /// compares and resets it.
        /// </summary>
        private TimeSpan m_currentAutonomousPositionChange = s_noCurrentAutonomousPositionChange;

        /// <summary>
        /// Pending seek completion shared by SeekAsync callers; null means no seek is waiting for
        /// priming. Volatile because it is read and replaced from several paths.
        /// </summary>
        private volatile TaskCompletionSource<bool> m_isPrimedEventSource;

#region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlayer"/> class. This is public for
        /// markup support. Not for normal use.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public VideoPlayer()
        {
            // Returning false from the callback stops the timer, so it ends on the first tick
            // after disposal and raises no event on that tick.
            Microsoft.Maui.Dispatching.DispatcherExtensions.StartTimer(Dispatcher, s_updateInterval, () =>
            {
                if (!m_isDisposed)
                    UpdateStatus?.Invoke(this, EventArgs.Empty);
                return !m_isDisposed;
            });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlayer"/> class.
        /// </summary>
        /// <param name="driver">The object that controls the video player.</param>
        internal VideoPlayer(string driver)
        {}

#endregion

        internal ILogger Logger { get; set; }

        public IPlayable Controller => (IPlayable) GetValue(ControllerProperty);

        public bool AreTransportControlsEnabled
        {
            get => (bool) GetValue(AreTransportControlsEnabledProperty);
            set => SetValue(AreTransportControlsEnabledProperty, value);
        }

        [TypeConverter(typeof(VideoSourceConverter))]
        public IVideoSource Source
        {
            get => (IVideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public VideoStatus Status
        {
            get => (VideoStatus)GetValue(StatusProperty);
            internal set
            {
                // Writing the same status again returns early and raises nothing.
                var oldState = Status;
                if (oldState == value)
                    return;

                // NotReady is the boundary: crossing it in either direction tears down or builds
                // the controller.
                bool canCheckOldState = oldState != VideoStatus.NotReady;
                bool canCheckNewState = value != VideoStatus.NotReady;

                // Leaving the ready states: pending seeks get result false, the controller is
                // disposed and cleared, and listeners get a null driver, all before the new status
                // is stored.
                if (canCheckOldState && !canCheckNewState)
                {
                    CompleteIsPrimedEvent();
                    CloseController();
                    SetValue(ControllerPropertyKey, null);
                    SetDriver(null);
                }

                // StateChanged fires for every real status change, with Status mapped through
                // ToPlaybackState.
                SetValue(StatusPropertyKey, value);
                StateChanged?.Invoke(this, new ValueEventArgs<PlaybackState>(State));

                // Entering a ready state from NotReady: any leftover controller is disposed first,
                // then a new one is created after the status has been stored.
                if (!canCheckOldState && canCheckNewState)
                {
                    CloseController();
                    SetValue(ControllerPropertyKey, CreateController());
                }
            }
        }

        public TimeSpan Duration => (TimeSpan)GetValue(DurationProperty);

        public TimeSpan Position
        {
            get => (TimeSpan) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public TimeSpan TimeToEnd
        {
            get => (TimeSpan) GetValue(TimeToEndProperty);
            private set => SetValue(TimeToEndPropertyKey, value);
        }

        public static IEnumerable<PlaybackRate> SupportedRates => s_supportedRates;

        /// <summary>
        /// Computed from Status on each read; it has no storage of its own.
        /// </summary>
        public PlaybackState State => Status.ToPlaybackState();

        public bool IsPrimed => (bool) GetValue(IsPrimedProperty);

        public PlaybackRate Rate
        {
            get => (PlaybackRate)GetValue(RateProperty);
            set => SetValue(RateProperty, value);
        }

        public double Volume
        {
            get => (double) GetValue(VolumeProperty);
            set => SetValue(VolumeProperty, value);
        }

        public bool IsMuted
        {
            get => (bool) GetValue(IsMutedProperty);
            set => SetValue(IsMutedProperty, value);
        }

        public double AspectRatio
        {
            get => (double) GetValue(AspectRatioProperty);
            // Only OnAspectRatioChanged sets this, and each set raises AspectRatioChanged.
            private set
            {
                SetValue(AspectRatioPropertyKey, value);
                AspectRatioChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool? ConstrainAudioChannelCountToDeviceCapabilities
        {
            get => (bool?) GetValue(ConstrainAudioChannelCountToDeviceCapabilitiesProperty);
            set => SetValue(ConstrainAudioChannelCountToDeviceCapabilitiesProperty, value);
        }
        
        public ICommand PlaybackErrorCommand
        {
            get => (ICommand) GetValue(PlaybackErrorCommandProperty);
            set => SetValue(PlaybackErrorCommandProperty, value);
        }

        public bool RequestAudioFocus
        {
            get => (bool)GetValue(RequestAudioFocusProperty);
            set => SetValue(RequestAudioFocusProperty, value);
        }

        public SeekParameters SeekParameters
        {
            get => (SeekParameters)GetValue(SeekParametersProperty);
            set => SetValue(SeekParametersProperty, value);
        }

        /// <summary>
        /// Invokes the release of resources used by this video player.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing; a call with disposing false neither sets the flag nor
            // releases anything.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                CompleteIsPrimedEvent();
                CloseController();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passing null tells listeners to detach from the current driver.
        /// </summary>
        internal void SetDriver(VideoPlayer driver)
        {
            DriverChanged?.Invoke(this, new ValueEventArgs<VideoPlayer>(driver));
        }

        /// <summary>
        /// Play, Pause and Stop only raise request events; with no subscriber they have no effect.
        /// </summary>
        public void Play() => PlayRequested?.Invoke(this, EventArgs.Empty);

        public void Pause() => PauseRequested?.Invoke(this, EventArgs.Empty);

        public void Pause(TimeSpan targetTime) =>
                PauseAtRequested?.Invoke(this, new ValueEventArgs<TimeSpan>(targetTime));

        public void Stop() => StopRequested?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Setting Position from here is not a renderer change, so OnPositionChanged raises
        /// SeekRequested; BindableObject skips propertyChanged when the value equals the current
        /// one, so seeking to the current position requests nothing.
        /// </summary>
        public void Seek(TimeSpan time) {
            Position = time;
        }

        /// <summary>
        /// Reuses a pending completion source if one exists, so concurrent callers share one task.
        /// If the player is already primed it completes at once and the field is cleared, so the
        /// method then returns Task.CompletedTask. Every completion in this class sets the result
        /// to false.
        /// </summary>
        public Task SeekAsync(TimeSpan time)
        {
            if (m_isPrimedEventSource == null)
                m_isPrimedEventSource = new TaskCompletionSource<bool>();
            Seek(time);
            if (IsPrimed)
                CompleteIsPrimedEvent();
            return m_isPrimedEventSource?.Task ?? Task.CompletedTask;
        }

        /// <summary>
        /// Relative seek with no clamping: Position 10 s with Step(-3 s) seeks to 7 s.
        /// </summary>
        public void Step(TimeSpan time) => Seek(Position + time);

        internal void Update() => UpdateStatus?.Invoke(this, EventArgs.Empty);

        internal void SetDurationFromRenderer(TimeSpan newValue) =>
            SetValueFromRenderer(DurationPropertyKey, newValue);

        /// <summary>
        /// The value is recorded before setting so that OnPositionChanged recognises it as
        /// autonomous and does not send it back as a SeekRequested.
        /// </summary>
        internal void SetPositionFromRenderer(TimeSpan newValue)
        {
            m_currentAutonomousPositionChange = newValue;
            SetValueFromRenderer(PositionProperty, newValue);
        }

        internal void SetIsPrimedFromRenderer(bool newValue)
        {
            SetValueFromRenderer(IsPrimedPropertyKey, newValue);
        }

        /// <summary>
        /// Completes a pending seek, logs the exception, raises PlaybackError, then runs
        /// PlaybackErrorCommand with the exception as parameter if CanExecute allows it.
        /// </summary>
        internal void OnRendererError(PlaybackError error, Exception cause)
        {
            CompleteIsPrimedEvent();

            Logger?.LogException(cause);
            PlaybackError?.Invoke(this, new PlaybackErrorEventArgs(error));
            if (PlaybackErrorCommand?.CanExecute(cause) ?? false)
                PlaybackErrorCommand.Execute(cause);
        }

        /// <summary>
        /// Same sequence as the exception overload, but logs a message built from Source, the error
        /// and the text, and passes the text to the command.
        /// </summary>
        internal void OnRendererError(PlaybackError error, string cause)
        {
            CompleteIsPrimedEvent();

            Logger?.Log(LogSeverity.Error, $"Failed to play video {Source} ({error}). {cause}", nameof(OnRendererError));
            PlaybackError?.Invoke(this, new PlaybackErrorEventArgs(error));
            if (PlaybackErrorCommand?.CanExecute(cause) ?? false)
                PlaybackErrorCommand.Execute(cause);
        }

        /// <summary>
        /// Only a differing ratio is applied; measure is invalidated so layout picks up the new
        /// shape.
        /// </summary>
        internal void OnAspectRatioChanged(double aspectRatio)
        {
            if (AspectRatio != aspectRatio)
            {
                AspectRatio = aspectRatio;
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Shrinks one constraint to fit AspectRatio. With 16:9, 1000x400 gives width 711.1 (height
        /// kept); 400x1000 gives a computed width of 1777.8, which is too wide, so height becomes
        /// 225. Infinite height with finite width sets height to width / ratio; both infinite
        /// leaves them unchanged.
        /// </summary>
        internal void LimitSizeToAspectRatio(ref double widthConstraint, ref double heightConstraint)
        {
            bool haveNoConstraint = double.IsPositiveInfinity(widthConstraint) &&
                                        double.IsPositiveInfinity(heightConstraint);
            if (!haveNoConstraint)
            {
                double calculatedWidth = heightConstraint * AspectRatio;

                if (calculatedWidth <= widthConstraint)
                    widthConstraint = calculatedWidth;
                else
                    heightConstraint = widthConstraint / AspectRatio;
            }
        }

        /// <summary>
        /// TrySetResult tolerates a source that is already complete; clearing the field makes the
        /// next SeekAsync create a fresh source.
        /// </summary>
        private void CompleteIsPrimedEvent()
        {
            m_isPrimedEventSource?.TrySetResult(false);
            m_isPrimedEventSource = null;
        }

        /// <summary>
        /// The controller gets a dispatcher resolved through DependencyService.
        /// </summary>
        private VideoPlayerPlayable CreateController()
            => new VideoPlayerPlayable(this, DependencyService.Resolve<IDispatcher>());

        /// <summary>
        /// Disposes the current controller if there is one but leaves the property set; the Status
        /// setter replaces or clears it.
        /// </summary>
        private void CloseController()
        {
            (GetValue(ControllerProperty) as IPlayable)?.Dispose();
        }

        /// <summary>
        /// Example: Duration 90 s and Position 30 s give TimeToEnd 60 s; it is refreshed on both
        /// Duration and Position changes.
        /// </summary>
        private void UpdateTimeToEnd() => TimeToEnd = Duration - Position;

        private void OnDurationChanged() => UpdateTimeToEnd();

        /// <summary>
        /// The marker is consumed on every change, so only the change immediately following
        /// SetPositionFromRenderer counts as autonomous.
        /// </summary>
        private void OnPositionChanged(TimeSpan newValue)
        {
            bool autonomousChange = m_currentAutonomousPositionChange == newValue;
            m_currentAutonomousPositionChange = s_noCurrentAutonomousPositionChange;

            UpdateTimeToEnd();
            PositionChanged?.Invoke(this, new ValueEventArgs<PositionChangedEventArgsValue>(
                    new PositionChangedEventArgsValue(newValue, autonomousChange)));
            if (!autonomousChange)
                SeekRequested?.Invoke(this, newValue);
        }

        /// <summary>
        /// Only becoming primed completes pending seeks; a change to false is ignored.
        /// </summary>
        private void OnIsPrimedChanged(bool newValue)
        {
            if (newValue)
                CompleteIsPrimedEvent();
        }

        [ExcludeFromCodeCoverage]
        private void OnRateChanged(PlaybackRate newValue)
        {
            RateChanged?.Invoke(this, new ValueEventArgs<PlaybackRate>(newValue));
        }

        /// <summary>
        /// While muted, volume edits are stored but not reported; unmuting then reports 0 to the
        /// stored Volume.
        /// </summary>
        private void OnVolumeChanged(double oldValue, double newValue)
        {
            if (!IsMuted)
                VolumeChanged?.Invoke(this, new ValueChangedEventArgs<double>(oldValue, newValue));
        }

        private void OnMutedChanged(bool newValue)
        {
            if (newValue)
                VolumeChanged?.Invoke(this, new ValueChangedEventArgs<double>(Volume, 0));
            else
                VolumeChanged?.Invoke(this, new ValueChangedEventArgs<double>(0, Volume));
        }
    }
}
