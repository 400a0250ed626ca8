/*
 * Keeps a shared playback position, state, rate and time range in step across a set of registered
 * playables and the outing data span's cursor and range. One playable at a time is the driver: the
 * controller listens to its position and state events, and every other playable is told which
 * playable drives it. When none is chosen, a default driver built by the factory takes that role.
 * A position change clamps the value to the range, writes it to the span's cursor, seeks the
 * playables and raises PositionChanged. Playables are paused while a seek is in flight and resumed
 * when the last one finishes. Leaving the range in the rate's direction pauses playback and marks
 * the next Play to restart from the range's beginning. Derived classes decide through CallOrInvoke
 * where event-driven work runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public abstract class PlaybackControllerBase : IPlaybackController, IDisposable
{
    private readonly IOutingDataSpan m_outingDataSpan;
    private readonly ILifecycleService m_lifecycleService;
    private readonly TimeSpan m_pauseDelay;
    private readonly List<IPlayable> m_playables;
    private readonly IDefaultDriver m_defaultDriver;

    /// <summary>
    /// m_lock guards the scalar state and the driver reference. m_playablesLock guards only
    /// m_playables. Where both are needed, m_lock is taken first, as in ActivateDriver.
    /// </summary>
    private readonly object m_lock = new object();
    private readonly object m_playablesLock = new object();
    private PlaybackState m_state;
    private TimeSpan m_position = TimeSpan.Zero;
    private ITimeRange m_range;
    private PlaybackRate m_rate = PlaybackRate.ForwardRealtime;
    /// <summary>
    /// Counts position updates whose playable seeks have not yet completed. While it is above zero,
    /// Play, Pause and driver events skip direct playable calls, because the last update to finish
    /// resumes the playables if the state is Playing.
    /// </summary>
    private volatile int m_interruptionsInProgress;
    /// <summary>
    /// Set when playback stopped by reaching the range edge, so the next Play starts again from the
    /// edge it began at instead of staying at the end.
    /// </summary>
    private bool m_resetPositionOnPlay;
    private IPlayable m_driver;

    private bool m_isDisposed;

    protected PlaybackControllerBase(IOutingDataSpan outingDataSpan, TimeSpan duration, IEnumerable<PlaybackRate> supportedRates, DefaultDriverFactory defaultDriverFactory, ILifecycleService lifecycleService, TimeSpan? pauseDelay = null)
    {
        if (duration <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(duration), "Must be positive.");
        if (supportedRates == null || !supportedRates.Any())
            throw new ArgumentNullException(nameof(supportedRates));
        defaultDriverFactory.ThrowIfNull(nameof(defaultDriverFactory));

        m_outingDataSpan = outingDataSpan.ThrowIfNull(nameof(outingDataSpan));
        m_lifecycleService = lifecycleService.ThrowIfNull(nameof(lifecycleService));
        Duration = duration;
        m_pauseDelay = pauseDelay ?? TimeSpan.FromSeconds(0.2);
        m_playables = new List<IPlayable>();

        m_outingDataSpan.Range.ValueChanged += m_outingDataSpan_Range_ValueChanged;
        m_range = m_outingDataSpan.Range.Value;
        m_outingDataSpan.CursorChanged += m_outingDataSpan_CursorChanged;
        // Pushes the span's current cursor into the controller before any playable exists. The
        // list is still empty at this point, so only the position, cursor and event are affected.
        UpdatePositionSyncAndCompleteAsync(m_outingDataSpan.Cursor, updatePlayables: PlayablesSet.All);

        m_defaultDriver = defaultDriverFactory(duration, supportedRates);
        // The default driver is inserted at the head of the list and becomes m_driver, so
        // SupportedRates and UpdateAndRun have a driver from construction onward.
        HookupDriver(m_defaultDriver);

        m_lifecycleService.Sleeping.Add(m_lifecycleService_Sleeping, this);
        m_lifecycleService.Resuming.Add(m_lifecycleService_Resuming, this);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Unsubscribes from the lifecycle, span and driver events and disposes the default driver.
    /// Registered playables are left as they are.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!m_isDisposed && disposing)
        {
            m_isDisposed = true;

            m_lifecycleService.Sleeping.Remove(this);
            m_lifecycleService.Resuming.Remove(this);

            m_outingDataSpan.CursorChanged -= m_outingDataSpan_CursorChanged;
            m_outingDataSpan.Range.ValueChanged -= m_outingDataSpan_Range_ValueChanged;

            if (m_driver is not null)
            {
                m_driver.PositionChanged -= m_driver_PositionChanged;
                m_driver.StateChanged -= m_driver_StateChanged;
                m_driver = null;
            }

            m_defaultDriver.Dispose();
        }
    }

    public IEnumerable<IPlayable> Playables
    {
        get
        {
            List<IPlayable> playables;
            lock (m_playablesLock)
            {
                // Copies the list under the lock, so callers can enumerate the result while
                // playables are being added or removed.
                playables = m_playables.ToList();
            }

            // Hides the internal default driver, so callers see only the playables they
            // registered.
            return playables.Where(p => p != m_defaultDriver);
        }
    }

    public IEnumerable<PlaybackRate> SupportedRates
    {
        get
        {
            lock (m_lock)
                return m_driver.SupportedRates;
        }
    }

    public TimeSpan Position
    {
        get
        {
            lock (m_lock)
                return m_position;
        }
    }
    protected virtual void OnPositionChanged(TimeSpan value, bool changedAutonomously)
    {
        PositionChanged?.Invoke(this, new ValueEventArgs<PositionChangedEventArgsValue>(new PositionChangedEventArgsValue(value, changedAutonomously)));
    }
    public event EventHandler<ValueEventArgs<PositionChangedEventArgsValue>> PositionChanged;

    public TimeSpan Duration { get; }

    public PlaybackState State
    {
        get
        {
            lock (m_lock)
                return m_state;
        }
    }
    protected virtual void OnStateChanged(PlaybackState value)
    {
        StateChanged?.Invoke(this, new ValueEventArgs<PlaybackState>(value));
    }
    public event EventHandler<ValueEventArgs<PlaybackState>> StateChanged;

    public PlaybackRate Rate
    {
        get
        {
            lock (m_lock)
                return m_rate;
        }
        set
        {
            lock (m_lock)
            {
                if (m_rate == value)
                    return;

                // Validated against the driver's rates. The new rate is then pushed to every
                // playable outside the lock, the driver included.
                if (!SupportedRates.Contains(value))
                    throw new NotSupportedException(string.Format("{0} is not a supported rate.", value));

                m_rate = value;
            }
            UpdatePlayablesRates(value);
            OnRateChanged(value);
        }
    }
    protected virtual void OnRateChanged(PlaybackRate value)
    {
        RateChanged?.Invoke(this, new ValueEventArgs<PlaybackRate>(value));
    }
    public event EventHandler<ValueEventArgs<PlaybackRate>> RateChanged;

    public ITimeRange Range
    {
        get
        {
            lock (m_lock)
                return m_range;
        }
        set
        {
            TimeSpan offset;
            lock (m_lock)
            {
                if (m_range.Equals(value))
                    return;

                // Keeps the position at the same offset from the range start. For example, with
                // range 10–70 s and position 25 s the offset is 15 s, so a new range of 100–160 s
                // gives position 115 s. The update step clamps the result if the new range is
                // shorter.
                offset = m_position - m_range.Start;
                m_range = value;

                // Writing back to the span raises its change event. The handler then finds Range
                // already equal to the new value and does nothing.
                m_outingDataSpan.Range.Value = m_range;

                m_resetPositionOnPlay = false;

                TimeSpan newPosition = m_range.Start + offset;
                // offset now holds the absolute new position, which is passed to the update below.
                offset = newPosition;
            }
            OnRangeChanged(m_range);

            UpdatePositionSyncAndCompleteAsync(offset, updatePlayables: PlayablesSet.All);
        }
    }
    protected virtual void OnRangeChanged(ITimeRange value)
    {
        RangeChanged?.Invoke(this, new ValueEventArgs<ITimeRange>(value));
    }
    public event EventHandler<ValueEventArgs<ITimeRange>> RangeChanged;

    public void Play()
    {
        bool needsReset = false;
        lock (m_lock)
        {
            // Restarts from the range's start edge after a natural stop, or when the position
            // already sits at the far edge for the current direction. For example, moving forward
            // with position equal to End, the position jumps back to Start.
            if (m_resetPositionOnPlay || (RateIsForward ? m_position >= m_range.End : m_position <= m_range.Start))
            {
                needsReset = true;
                m_resetPositionOnPlay = false;
            }

            UpdateState(PlaybackState.Playing);
        }

        if (needsReset)
            ResetPosition();

        // During an in-flight seek the playables are left alone. The seek's completion calls
        // PlayPlayables because the state is now Playing.
        if (m_interruptionsInProgress == 0)
            PlayPlayables();
    }

    public void PauseAbruptly()
    {
        lock (m_lock)
            UpdateState(PlaybackState.Paused);

        if (m_interruptionsInProgress == 0)
            PausePlayables();
    }

    public void Pause(TimeSpan targetTime)
    {
        lock (m_lock)
            UpdateState(PlaybackState.Paused);
        // Pauses playables even while a seek is in progress, unlike the other pause methods.
        PausePlayables(targetTime);
    }

    public void Pause()
    {
        lock (m_lock)
            UpdateState(PlaybackState.Paused);
        if (m_interruptionsInProgress == 0)
        {
            bool onlyDriver;
            lock (m_playablesLock)
                onlyDriver = m_playables.Count == 1;

            // With only the driver registered there is nothing to line up, so it pauses
            // immediately.
            if (onlyDriver)
            {
                PausePlayables();
                return;
            }

            // With several playables, they all pause at one shared time slightly ahead of now,
            // which is position plus m_pauseDelay (0.2 s by default). For example, at 10 s they
            // all pause at 10.2 s. The work runs through the driver's UpdateAndRun.
            UpdateAndRun(() =>
            {
                PausePlayables(Position + m_pauseDelay);
            });
        }
    }

    public void Stop()
    {
        lock (m_lock)
        {
            UpdateState(PlaybackState.Paused);
            m_resetPositionOnPlay = false;
        }
        if (m_interruptionsInProgress == 0)
            PausePlayables();
        // Moves to Start for a forward rate or to End for a backward rate, and seeks every
        // playable there.
        ResetPosition();
    }

    public void Seek(TimeSpan time)
    {
        SeekAsync(time);
    }

    public Task SeekAsync(TimeSpan time)
    {
        lock(m_lock)
        {
            // A seek to the current position completes immediately without touching the playables
            // or the cursor.
            if (m_position == time)
                return Task.CompletedTask;

            m_resetPositionOnPlay = false;
        }

        return UpdatePositionSyncAndCompleteAsync(time, updatePlayables: PlayablesSet.All);
    }

    public void Step(TimeSpan time)
    {
        Seek(Position + time);
    }

    public void UpdateAndRun(Action work)
    {
        work.ThrowIfNull(nameof(work));

        IPlayable driver;
        lock (m_lock)
            driver = m_driver;

        driver.UpdateAndRun(work);
    }

    public void ResumeDefaultDriver()
    {
        lock (m_lock)
        {
            if (m_driver is IDefaultDriver defaultDriver)
                defaultDriver.Resume();
        }
    }

    public void SuspendDefaultDriver()
    {
        lock (m_lock)
        {
            if (m_driver is IDefaultDriver defaultDriver)
                defaultDriver.Suspend();
        }
    }

    public void Register(IPlayable playable)
    {
        playable.ThrowIfNull(nameof(playable));
        lock (m_lock)
        {
            // A playable may offer only rates the current driver supports. Extra ones are rejected
            // before the playable is added.
            var unsupportedRates = playable.SupportedRates.Where(r => !SupportedRates.Contains(r));
            if (unsupportedRates.Any())
                throw new NotSupportedException(string.Join(", ", unsupportedRates.ToArray()) + " is/are unsupported PlaybackRate(s).");

            AddPlayable(playable);
            // The new playable is appended, then paused, given the current rate and driver, and
            // re-seeked to Position together with the others.
            SyncPlayable(playable);
        }
    }

    public void Unregister(IPlayable playable)
    {
        playable.ThrowIfNull(nameof(playable));
        lock (m_lock)
        {
            RemovePlayable(playable);
            
            // Removing the active driver hands control back to the default driver, so m_driver
            // never points at an unregistered playable.
            if (m_driver == playable)
                DeactivateDriver();
        }
        // Tells the removed playable it has no driver any more, then pauses it.
        NotifyPlaybackControllable(playable, null);
        playable.Pause();
    }

    public void ActivateDriver(IPlayable driver)
    {
        lock (m_lock)
        {
            lock (m_playablesLock)
            {
                // MovePlayableToHead relies on this check, because it looks up the driver's index
                // in the list.
                if (!m_playables.Any(p => p == driver))
                    throw new ArgumentException("driver is not in the list of playables");
            }

            UnhookDriver(m_driver);
            HookupDriver(driver);
        }
    }

    public void DeactivateDriver()
    {
        lock (m_lock)
        {
            if (m_driver != m_defaultDriver)
            {
                UnhookDriver(m_driver);
                HookupDriver(m_defaultDriver);
            }
        }
    }

    /// <summary>
    /// Keeps the driver at index 0 of m_playables. The default driver is inserted there, because
    /// unhooking removes it from the list. Any other driver is moved there from its existing slot.
    /// </summary>
    private void HookupDriver(IPlayable driver)
    {
        m_driver = driver;
        if (driver == m_defaultDriver)
        {
            AddPlayableAtHead(driver);
            SyncPlayable(driver, notifyPlaybackControllable: false);
        }
        else
            MovePlayableToHead(driver);
        driver.PositionChanged += m_driver_PositionChanged;
        driver.StateChanged += m_driver_StateChanged;

        // The driver itself gets a null driver, and every other playable is told the new driver.
        NotifyPlaybackControllable(driver, null);
        PerformOnAllConcurrently(playable =>
        {
            NotifyPlaybackControllable(playable, driver);
        }, skipDriver: true);
    }

    private void UnhookDriver(IPlayable driver)
    {
        driver.PositionChanged -= m_driver_PositionChanged;
        driver.StateChanged -= m_driver_StateChanged;
        // Only the default driver is taken out of the list and stopped when replaced. A registered
        // driver stays in the list as an ordinary playable.
        if (driver == m_defaultDriver)
        {
            RemovePlayable(driver);
            driver.Stop();
        }
    }

    /// <summary>
    /// Pauses the playable and copies the current rate before the re-seek. The re-seek runs through
    /// the driver's UpdateAndRun and updates all playables, not only the one being synced.
    /// </summary>
    private void SyncPlayable(IPlayable playable, bool notifyPlaybackControllable = true)
    {
        playable.Pause();
        playable.Rate = Rate;
        if (notifyPlaybackControllable)
            NotifyPlaybackControllable(playable, m_driver);
        UpdateAndRun(() =>
        {
            UpdatePositionSyncAndCompleteAsync(Position, updatePlayables: PlayablesSet.All);
        });
    }

    private Task UpdatePositionSyncAndCompleteAsync(TimeSpan newValue, bool reportAsAutonomous = false, PlayablesSet updatePlayables = PlayablesSet.All)
    {
        bool shouldStopNaturally;
        Task positionUpdateTask;
        lock (m_lock)
        {
            bool pastRange = newValue > m_range.End;
            bool beforeRange = newValue < m_range.Start;
            bool outsideRange = pastRange || beforeRange;
            // Only leaving the range in the direction of travel counts as a natural stop. For
            // example, with range 0–60 s, forward rate and newValue 65 s, the position becomes 60
            // s and playback stops. With a backward rate, the same value is clamped to 60 s
            // without stopping.
            shouldStopNaturally = RateIsForward ? pastRange : beforeRange;

            m_position = newValue;

            if (outsideRange)
                // Don't fuss too much about the exact position when out of range.
                // The playable should stop soon anyway.
                m_position = pastRange ? m_range.End : m_range.Start;
        }
        positionUpdateTask = Task.CompletedTask;
        // Writing the cursor raises the span's CursorChanged event. That handler sees Position
        // already equal and does not seek again.
        m_outingDataSpan.Cursor = Position;
        if (updatePlayables != PlayablesSet.None)
            positionUpdateTask = UpdatePlayablesPositionsSyncAndCompleteAsync(Position, updatePlayables == PlayablesSet.NonDrivers);

        if (shouldStopNaturally)
            StopNaturally();

        OnPositionChanged(Position, reportAsAutonomous);

        return positionUpdateTask;
    }

    private Task UpdatePositionFromAutonomousDriverChangeSyncAndCompleteAsync(TimeSpan newValue, bool updateOthers = false)
    {
        // The driver already holds this position, so the driver itself is never re-seeked. The
        // other playables are re-seeked only when updateOthers is set.
        return UpdatePositionSyncAndCompleteAsync(newValue, reportAsAutonomous: true, updatePlayables: updateOthers ? PlayablesSet.NonDrivers : PlayablesSet.None);
    }

    private void StopNaturally()
    {
        PauseAbruptly();
        m_resetPositionOnPlay = true;
    }

    private void ResetPosition()
    {
        UpdatePositionSyncAndCompleteAsync(RateIsForward ? m_range.Start : m_range.End, reportAsAutonomous: true, updatePlayables: PlayablesSet.All);
    }

    private void UpdateState(PlaybackState newValue)
    {
        m_state = newValue;
        OnStateChanged(newValue);
    }

    private bool RateIsForward
    {
        get
        {
            lock (m_lock)
                return m_rate.ToTimeFactor() > 0;
        }
    }

    private void m_driver_PositionChanged(object sender, ValueEventArgs<PositionChangedEventArgsValue> e)
    {
        bool isPostPausing;
        bool needsUpdate;
        lock (m_lock)
        {
            // Only autonomous moves that differ from the stored position are followed. Moves that
            // come back from the controller's own seeks, or arrive while a seek is in flight, are
            // ignored.
            needsUpdate = e.Value.ChangedAutonomously && m_position != e.Value.Position && m_interruptionsInProgress == 0;

            // When both the controller and the driver are paused, the driver's move is a settling
            // step after a pause. The other playables are then re-seeked to match it.
            isPostPausing = (m_state == PlaybackState.Paused && m_driver.State == PlaybackState.Paused);
        }

        if (needsUpdate)
            CallOrInvoke(() =>
            {
                UpdatePositionFromAutonomousDriverChangeSyncAndCompleteAsync(e.Value.Position, updateOthers: isPostPausing);
            });
    }

    private void m_driver_StateChanged(object sender, ValueEventArgs<PlaybackState> e)
    {
        CallOrInvoke(() =>
        {
            bool stopNaturally;
            lock (m_lock)
                stopNaturally = (e.Value == PlaybackState.Paused&& m_state == PlaybackState.Playing && m_interruptionsInProgress == 0);
            if (stopNaturally)
                StopNaturally();
        });
    }

    private void m_outingDataSpan_CursorChanged(object sender, TimeSpan newValue)
    {
        if (Position != newValue)
            CallOrInvoke(() =>
            {
                Seek(newValue);
            });
    }

    private void m_outingDataSpan_Range_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
    {
        if (Range != e.NewValue)
            CallOrInvoke(() =>
            {
                Range = e.NewValue;
            });
    }

    private void m_lifecycleService_Sleeping(object sender, EventArgs e)
    {
        CallOrInvoke(PauseAbruptly);
    }

    private void m_lifecycleService_Resuming(object sender, EventArgs e)
    {
        CallOrInvoke(() =>
        {
            // Adds one tick to the position. This makes Seek differ from the current position, so
            // it does not return early and every playable is re-seeked after the resume.
            Step(s_timeEpsilon);
        });
    }

    /// <summary>
    /// Runs work that arrives from driver, span and lifecycle events. Derived classes choose
    /// whether it runs inline or is dispatched elsewhere.
    /// </summary>
    protected abstract void CallOrInvoke(Action work);

    private void UpdatePlayablesRates(PlaybackRate rate)
    {
        PerformOnAllConcurrently(playable =>
        {
            playable.Rate = rate;
        }, skipDriver: false);
    }

    protected virtual async Task UpdatePlayablesPositionsSyncAndCompleteAsync(TimeSpan position, bool skipDriver)
    {
        // Only the first of overlapping updates pauses a playing set, and only the last one to
        // finish resumes it. The counter is changed with Interlocked because completions may run
        // on other threads.
        if (Interlocked.Increment(ref m_interruptionsInProgress) == 1 && State == PlaybackState.Playing)
            PausePlayables();

        try
        {
            // All seeks are started before any is awaited, so the playables seek in parallel.
            IEnumerable<Task> playableSeekTasks = PerformOnAllConcurrently(playable => playable.SeekAsync(position), skipDriver);

            // We don't need the results of the method, but we want to ensure that all
            // Playables have completed their seek tasks before proceeding.
            await Task.WhenAll(playableSeekTasks)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
        finally
        {
            if (Interlocked.Decrement(ref m_interruptionsInProgress) == 0 && State == PlaybackState.Playing)
                PlayPlayables();
        }
    }

    private void PausePlayables()
    {
        PerformOnAllConcurrently(playable => playable.Pause(), skipDriver: false);
    }

    private void PausePlayables(TimeSpan targetTime)
    {
        PerformOnAllConcurrently(playable => playable.Pause(targetTime), skipDriver: false);
    }

    private void PlayPlayables()
    {
        PerformOnAllConcurrently(playable => playable.Play(), skipDriver: false);
    }

    /// <summary>
    /// Calls the action on each playable one after another while holding m_playablesLock. An action
    /// that blocks holds up every other list change for that time.
    /// </summary>
    protected void PerformOnAllConcurrently(Action<IPlayable> concurrentAction, bool skipDriver = false)
    {
        concurrentAction.ThrowIfNull(nameof(concurrentAction));

        lock (m_playablesLock)
        {
            foreach (IPlayable playable in GetPlayables(skipDriver))
                concurrentAction(playable);
        }
    }

    private IReadOnlyList<Task> PerformOnAllConcurrently(Func<IPlayable, Task> concurrentAction, bool skipDriver)
    {
        lock (m_playablesLock)
        {
            var tasks = new List<Task>(m_playables.Count);
            foreach (IPlayable playable in GetPlayables(skipDriver))
                tasks.Add(concurrentAction(playable));

            return tasks;
        }
    }

    /// <summary>
    /// Returns a lazy view over the live list, so callers must enumerate it while holding
    /// m_playablesLock.
    /// </summary>
    internal IEnumerable<IPlayable> GetPlayables(bool skipDriver)
    {
        IEnumerable<IPlayable> playables = m_playables;
        if (skipDriver)
            playables = playables.Where(playable => playable != m_driver);

        return playables;
    }

    internal void AddPlayable(IPlayable playable)
    {
        lock (m_playablesLock)
            m_playables.Add(playable);
    }

    private void AddPlayableAtHead(IPlayable playable)
    {
        lock (m_playablesLock)
            m_playables.Insert(0, playable);
    }

    private void MovePlayableToHead(IPlayable playable)
    {
        lock (m_playablesLock)
        {
            m_playables.Move(m_playables.IndexOf(playable), 0);
        }
    }

    private void RemovePlayable(IPlayable playable)
    {
        lock (m_playablesLock)
            m_playables.Remove(playable);
    }

    private static void NotifyPlaybackControllable(IPlayable playable, IPlayable driver)
    {
        if (playable is IPlaybackControllable playbackControllable)
            playbackControllable.SetDriver(driver);
    }

    /// <summary>
    /// Selects which playables a position update seeks. None seeks none, NonDrivers seeks all
    /// except the driver, and All seeks every playable.
    /// </summary>
    private enum PlayablesSet
    {
        None,
        NonDrivers,
        All
    }

    private static readonly TimeSpan s_timeEpsilon = TimeSpan.FromTicks(1L);
}
