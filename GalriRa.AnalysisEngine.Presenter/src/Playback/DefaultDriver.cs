/*
 * Advances a playback position across a fixed, positive duration using a 50 ms timer. While the
 * timer runs, each tick is marshalled through the dispatcher, where the position calculator moves
 * the position by a step that the step calculator derives from the current rate. Reaching either
 * end of the range, or a scheduled pause target, pauses playback. Play, Pause, Stop and Seek
 * change the state and position directly and raise PositionChanged and StateChanged. Resume and
 * Suspend only start or stop the timer. The Elapsed handler is attached only while a flag marks
 * the timer as running, and the timer is released on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Qualefen;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Threading;
using ITimer = Qualefen.ITimer;

namespace GalriRa.AnalysisEngine.Presenter.Playback
{
    /// <summary>
    /// Represents the standard playback driver.
    /// </summary>
    public class DefaultDriver : IDefaultDriver
    {
        /// <summary>
        /// Set the first time Dispose runs with disposing true, so any later Dispose call does
        /// nothing.
        /// </summary>
        private bool m_isDisposed;

        private readonly IPlaybackStepCalculator m_playbackStepCalculator;

        private readonly IDispatcher m_dispatcher;

        private readonly IPlaybackPositionCalculator m_playbackPositionCalculator;

        /// <summary>
        /// Null after disposal, which turns StartTimer and StopTimer into no-ops.
        /// </summary>
        private Owned<ITimer> m_timer;

        /// <summary>
        /// True between StartTimer and StopTimer, so the Elapsed handler is never attached twice or
        /// detached while not attached.
        /// </summary>
        private volatile bool m_timerIsRunning;

        private System.TimeSpan m_position;

        private PlaybackState m_state;

        /// <summary>
        /// Step handed to the position calculator on every tick, and recomputed whenever Rate
        /// changes.
        /// </summary>
        private System.TimeSpan m_positionStep;

        private PlaybackRate m_playbackRate = PlaybackRate.ForwardRealtime;

        /// <summary>
        /// Position at which a running playback should pause. s_noScheduledPause means no pause is
        /// pending, and Play, Pause, Stop and the tick-driven Pause all reset it to that value.
        /// </summary>
        private System.TimeSpan m_scheduledPausePosition = s_noScheduledPause;

        /// <summary>
        /// Tick period, also given to the step calculator so each step matches one tick.
        /// </summary>
        private static readonly System.TimeSpan s_timerInterval = System.TimeSpan.FromMilliseconds(50);

        private static readonly System.TimeSpan s_noScheduledPause = System.TimeSpan.MaxValue;

        /// <summary>
        /// Initializes a new instance of <see cref="DefaultDriver"/>.
        /// </summary>
        /// <param name="duration">The duration that instance will play back over.</param>
        /// <param name="timerFactory">The factory to use for creating instances of <see cref="ITimer"/>.</param>
        /// <param name="playbackStepCalculatorFactory">The factory to use for creating instances of <see cref="IPlaybackStepCalculator"/>.</param>
        /// <param name="playbackPositionCalculatorFactory">The factory to use for creating instances of <see cref="IPlaybackPositionCalculator"/>.</param>
        /// <param name="supportedRates">The rates that the playback can be set to.</param>
        /// <param name="dispatcher">The dispatcher on which timer ticks are processed.</param>
        public DefaultDriver(System.TimeSpan duration, TimerFactory timerFactory, PlaybackStepCalculatorFactory playbackStepCalculatorFactory, PlaybackPositionCalculatorFactory playbackPositionCalculatorFactory, IEnumerable<PlaybackRate> supportedRates, IDispatcher dispatcher)
        {
            if (duration <= System.TimeSpan.Zero)
                throw new System.ArgumentOutOfRangeException(nameof(duration), "Must be positive.");

            if (timerFactory == null)
                throw new System.ArgumentNullException(nameof(timerFactory));

            if (playbackStepCalculatorFactory == null)
                throw new System.ArgumentNullException(nameof(playbackStepCalculatorFactory));

            if (playbackPositionCalculatorFactory == null)
                throw new System.ArgumentNullException(nameof(playbackPositionCalculatorFactory));

            // An empty sequence is rejected with ArgumentNullException as well, not only a null
            // one.
            if (supportedRates == null || !supportedRates.Any())
                throw new System.ArgumentNullException(nameof(supportedRates));

            Duration = duration;

            m_playbackStepCalculator = playbackStepCalculatorFactory(s_timerInterval);
            m_playbackPositionCalculator = playbackPositionCalculatorFactory(duration);
            SupportedRates = supportedRates;
            m_dispatcher = dispatcher ?? throw new System.ArgumentNullException(nameof(dispatcher));
            // The initial step is computed for ForwardRealtime, the default rate, without checking that it
            // is among the supported rates.
            m_positionStep = m_playbackStepCalculator.CalculateAbsoluteInterval(Rate);
            // Created last and left idle: it is neither subscribed nor started until StartTimer.
            m_timer = timerFactory(s_timerInterval);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Cleans up only the owned timer, and only on the disposing path; a call with
            // disposing false does nothing.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                if (m_timer != null)
                {
                    m_timer.Value.Elapsed -= m_timer_Elapsed;
                    m_timer.Value.Dispose();
                    m_timer = null;
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<PlaybackRate> SupportedRates { get; }

        /// <inheritdoc />
        public System.TimeSpan Position => m_position;

        /// <summary>
        /// changedAutonomously is true for timer ticks and for the rewind in Play, and false for
        /// Seek and Stop. The event fires even when the value is unchanged, so Seek filters equal
        /// values itself.
        /// </summary>
        private void UpdatePosition(System.TimeSpan newPosition, bool changedAutonomously = false)
        {
            m_position = newPosition;
            OnPositionChanged(Position, changedAutonomously);
        }

        /// <summary>
        /// Raises the <see cref="PositionChanged"/> event.
        /// </summary>
        /// <param name="value">The event data.</param>
        /// <param name="changedAutonomously">Whether or not the value changed autonomously.</param>
        protected virtual void OnPositionChanged(System.TimeSpan value, bool changedAutonomously)
        {
            PositionChanged?.Invoke(this, new ValueEventArgs<PositionChangedEventArgsValue>(new PositionChangedEventArgsValue(value, changedAutonomously)));
        }

        /// <inheritdoc />
        public event System.EventHandler<ValueEventArgs<PositionChangedEventArgsValue>> PositionChanged;

        /// <inheritdoc />
        public System.TimeSpan Duration { get; }

        /// <inheritdoc />
        public PlaybackState State
        {
            get => m_state;
            internal set
            {
                // The setter is internal, and StateChanged fires only on an actual change.
                if (m_state != value)
                {
                    m_state = value;
                    OnStateChanged(value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="value">The event data.</param>
        protected virtual void OnStateChanged(PlaybackState value)
        {
            StateChanged?.Invoke(this, new ValueEventArgs<PlaybackState>(value));
        }

        /// <inheritdoc />
        public event System.EventHandler<ValueEventArgs<PlaybackState>> StateChanged;

        /// <inheritdoc />
        public PlaybackRate Rate
        {
            get => m_playbackRate;
            set
            {
                // The support check comes before the equality check, so assigning the current rate
                // still throws when it is not in SupportedRates (for example the default
                // ForwardRealtime).
                if (!SupportedRates.Contains(value))
                    throw new System.NotSupportedException($"{value} is not a supported rate.");

                if (m_playbackRate != value)
                {
                    m_playbackRate = value;
                    // A running timer keeps going, and the next tick uses the new step.
                    m_positionStep = m_playbackStepCalculator.CalculateAbsoluteInterval(value);
                    OnRateChanged(value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="RateChanged"/> event.
        /// </summary>
        /// <param name="value">The event data.</param>
        protected virtual void OnRateChanged(PlaybackRate value)
        {
            RateChanged?.Invoke(this, new ValueEventArgs<PlaybackRate>(value));
        }

        /// <inheritdoc />
        public event System.EventHandler<ValueEventArgs<PlaybackRate>> RateChanged;

        /// <inheritdoc />
        public void Play()
        {
            // Clears any target from Pause(TimeSpan), so playback continues to an end of the
            // range.
            m_scheduledPausePosition = s_noScheduledPause;

            switch (State)
            {
                case PlaybackState.Paused:
                    // Playing from or past the end rewinds first. For example, with Duration 10 s
                    // and Position 10 s, the position becomes 0 as an autonomous change, then the
                    // timer starts.
                    if (Position >= Duration)
                        UpdatePosition(System.TimeSpan.Zero, true);
                    StartTimer();
                    State = PlaybackState.Playing;
                    break;
                case PlaybackState.Playing:
                    break;
                // Any state other than Paused or Playing throws, in Play, Pause and Stop alike.
                default:
                    throw new UnexpectedEnumValueException(nameof(State), (int)State, typeof(PlaybackState));
            }
        }

        /// <inheritdoc />
        public void Pause()
        {
            m_scheduledPausePosition = s_noScheduledPause;

            switch (State)
            {
                case PlaybackState.Paused:
                    break;
                case PlaybackState.Playing:
                    StopTimer();
                    State = PlaybackState.Paused;
                    break;
                default:
                    throw new UnexpectedEnumValueException(nameof(State), (int)State, typeof(PlaybackState));
            }
        }

        /// <inheritdoc />
        public void Pause(System.TimeSpan targetTime)
        {
            // Only schedules a pause and leaves playback running; the call is ignored while
            // Paused.
            if (State == PlaybackState.Paused)
                return;

            // The target is clamped to the current position. For example, at position 4 s a target
            // of 2 s becomes 4 s, so with a forward rate the next tick pauses and snaps back to 4
            // s.
            m_scheduledPausePosition = new System.TimeSpan(System.Math.Max(targetTime.Ticks, m_position.Ticks));
        }

        /// <inheritdoc />
        public void Stop()
        {
            m_scheduledPausePosition = s_noScheduledPause;

            switch (State)
            {
                case PlaybackState.Paused:
                    // From Paused only the position resets, and no StateChanged is raised.
                    UpdatePosition(System.TimeSpan.Zero);
                    break;
                case PlaybackState.Playing:
                    StopTimer();
                    UpdatePosition(System.TimeSpan.Zero);
                    State = PlaybackState.Paused;
                    break;
                default:
                    throw new UnexpectedEnumValueException(nameof(State), (int)State, typeof(PlaybackState));
            }
        }

        /// <inheritdoc />
        public void Seek(System.TimeSpan time)
        {
            // A pending scheduled pause turns a seek into an immediate pause. Without one, seeking
            // during playback keeps playing from the new time.
            if (m_scheduledPausePosition != s_noScheduledPause)
                Pause();

            // The time is not clamped to zero through Duration; a later tick that lands outside
            // that range pauses.
            if (m_position != time)
                UpdatePosition(time);
        }

        /// <inheritdoc />
        public Task SeekAsync(System.TimeSpan time)
        {
            // Completes synchronously, since Seek does all the work.
            Seek(time);
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public void Step(System.TimeSpan time)
        {
            // Relative move: the calculator turns the offset into a position from the current
            // position and rate, then Seek applies it, including the scheduled-pause rule.
            Seek(m_playbackPositionCalculator.CalculatePosition(time, Position, Rate));
        }

        /// <inheritdoc />
        public void UpdateAndRun(System.Action work)
        {
            // The work is checked with ThrowIfNull and then invoked directly on the caller's
            // thread.
            work.ThrowIfNull(nameof(work))();
        }

        /// <inheritdoc />
        public void Resume()
        {
            // Resume and Suspend leave State alone. Resuming while Paused lets ticks move the
            // position while State stays Paused.
            StartTimer();
        }

        /// <inheritdoc />
        public void Suspend()
        {
            StopTimer();
        }

        private void StartTimer()
        {
            // The m_timer check makes this a no-op after disposal.
            if (m_timer != null && !m_timerIsRunning)
            {
                m_timerIsRunning = true;
                // The handler is attached before Start so that the first tick is handled.
                m_timer.Value.Elapsed += m_timer_Elapsed;
                m_timer.Value.Start();
            }
        }

        private void StopTimer()
        {
            if (m_timer != null && m_timerIsRunning)
            {
                // The handler is detached before stopping, and the flag is cleared last.
                m_timer.Value.Elapsed -= m_timer_Elapsed;
                m_timer.Value.Stop();
                m_timerIsRunning = false;
            }
        }

        private void m_timer_Elapsed(object sender, System.EventArgs e)
        {
            // The position update, the possible Pause and their events all run through the
            // dispatcher rather than directly in the Elapsed callback.
            m_dispatcher.Invoke(() =>
            {
                System.TimeSpan newPosition = m_playbackPositionCalculator.CalculatePosition(m_positionStep, Position, Rate);
                // At or beyond either end the tick pauses but still stores whatever value the
                // calculator returned.
                if (newPosition >= Duration || newPosition <= System.TimeSpan.Zero)
                {
                    Pause();
                }
                else if (newPosition >= m_scheduledPausePosition)
                {
                    // Snaps to the target. For example, with a target of 5 s, position 4.98 s and
                    // a computed 5.03 s, the position becomes 5 s and playback pauses.
                    newPosition = m_scheduledPausePosition;
                    Pause();
                }

                // Runs after any Pause, so StateChanged fires before PositionChanged on the tick
                // that stops playback.
                UpdatePosition(newPosition, true);
            });
        }
    }
}
