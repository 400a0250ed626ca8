using System;
using System.Threading;

namespace Qualefen.Timing;

/// <summary>
/// Timer that invokes an event description based on a given interval.
/// </summary>
/// <remarks>
/// This timer can be used to execute a repetitive task in a given time interval.
/// </remarks>
public class Timer : ITimer, IDisposable
{
    #region Private Fields

    /// <summary>
    /// Guards Dispose so Stop runs only the first time it is called.
    /// </summary>
    private bool m_isDisposed;

    private readonly ITimerState m_timerState;

    private System.Threading.Timer? m_timer;

    private readonly object m_lock = new();

    private TimeSpan m_interval;

    #endregion

    #region Public Constructors

    /// <summary>
    /// Instantiates a new instance of the <see cref="Timer" /> class.
    /// </summary>
    /// <param name="interval"> The interval between timer invocations.</param>
    /// <param name="timerState"> The timer state.</param>
    /// <remarks>
    /// This timer runs the invocation as a background operation via <see cref="System.Threading.ThreadPool" />.
    /// </remarks>
    /// <exception cref="System.ArgumentNullException">Thrown when timerState is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">Thrown when interval is less than or equal to 0.</exception>
    public Timer(TimeSpan interval, ITimerState timerState)
    {
        if (interval <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(interval), "Must be greater than 0.");
        }

        m_interval = interval;
        m_timerState = timerState ?? throw new ArgumentNullException(nameof(timerState));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Stops the timer and releases its resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cleanup other managed resources, in addition to releasing unmanaged resources, if any.
    /// </summary>
    /// <param name="disposing">True, to dispose; false to finalize.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            Stop();
        }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets a value indicating whether this instance is running.
    /// </summary>
    /// <value>
    /// <see langword="true" /> if this instance is running; otherwise, <see langword="false" />.
    /// </value>
    public bool IsRunning => m_timerState.IsRunning;

    /// <summary>
    /// Gets or sets the timer's interval span.
    /// </summary>
    /// <value>
    /// The interval.
    /// </value>
    /// <exception cref="System.ArgumentOutOfRangeException">When the value is less than or equal to 0.</exception>
    /// <remarks>
    /// When the interval of a running timer is changed, the timer fires immediately and then continues with the new interval.
    /// </remarks>
    public TimeSpan Interval
    {
        get => m_interval;
        set
        {
            // Setting the same value does nothing, so the running timer is not restarted for an
            // unchanged interval.
            if (m_interval != value)
            {
                if (value <= TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Must be greater than 0.");
                }

                m_interval = value;
                // The new value is stored before the underlying timer changes, so a later Start
                // also uses the new interval.
                UpdateTimerInterval(value);
            }
        }
    }

    /// <summary>
    /// An event that notifies that the timer interval has passed.
    /// </summary>
    /// <remarks>
    /// This event is raised on a ThreadPool thread.
    /// </remarks>
    public event EventHandler? Elapsed;

    /// <summary>
    /// Raises the <see cref="Elapsed" /> event.
    /// </summary>
    /// <param name="state">The timer state.<see cref="ITimerState" /></param>
    /// <remarks>
    /// If you access any state here that can also be changed elsewhere,
    /// you should protect it with a lock.
    /// </remarks>
    private void TimerCallback(object? state)
    {
        // A callback already queued when Stop runs can still arrive, so the shared state is
        // checked and Elapsed is skipped once the timer has stopped.
        if (((ITimerState)state!).IsRunning)
        {
            Elapsed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Starts the timer.
    /// </summary>
    public void Start()
    {
        lock (m_lock)
        {
            // Start is a no-op while a timer exists, so calling it twice never creates a second
            // underlying timer.
            if (m_timer == null)
            {
                m_timerState.IsRunning = true;
                // The same interval is used as both the first delay and the period, so the first
                // tick comes one interval after Start.
                m_timer = new System.Threading.Timer(TimerCallback, m_timerState, Interval, Interval);
            }
        }
    }

    /// <summary>
    /// Stops the timer.
    /// </summary>
    public void Stop()
    {
        lock (m_lock)
        {
            if (m_timer != null)
            {
                // The running flag is cleared before the timer is disposed, so any callback still
                // in progress sees it as stopped.
                m_timerState.IsRunning = false;
                m_timer.Dispose();
                m_timer = null;
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sets a new period on the timer.
    /// </summary>
    /// <param name="interval">The new <see cref="TimeSpan"/> value.</param>
    private void UpdateTimerInterval(TimeSpan interval)
    {
        lock (m_lock)
        {
            // A due time of zero makes a running timer fire at once and then continue at the new
            // period; if the timer is stopped, nothing happens.
            m_timer?.Change(TimeSpan.Zero, interval);
        }
    }
    #endregion
}

/// <summary>
/// Class for keeping track of the timer state.
/// </summary>
public class TimerState : ITimerState
{
    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is running.
    /// </summary>
    /// <value>
    /// <see langword="true" /> if this instance is running; otherwise, <see langword="false" />.
    /// </value>
    public bool IsRunning { get; set; }
    #endregion
}
