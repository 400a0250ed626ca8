// Stand-in for the platform's UI thread (WinUI's DispatcherQueue): one thread with a queue of work
// and timers, run until the app quits. It serves MAUI's dispatching (IDispatcher, the provider set
// with DispatcherProvider.SetCurrent) and the project's Qualefen.Threading.IDispatcher, whose
// GalriRa.UI implementation goes through MainThread, which throws on plain net10.0.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace GalriRa.Apex.Linux.Platform;

public sealed class UiThread : Microsoft.Maui.Dispatching.IDispatcher, IDispatcherProvider, Qualefen.Threading.IDispatcher
{
    private readonly BlockingCollection<Action> m_queue = new();
    private readonly Thread m_thread;
    private long m_lastWork = Environment.TickCount64;

    public UiThread()
    {
        m_thread = new Thread(Run) { Name = "UI", IsBackground = true };
        m_thread.Start();
    }

    public static UiThread Current { get; } = new();

    /// <summary>
    /// Milliseconds since work other than a timer tick last ran or was queued.
    /// </summary>
    public long IdleMilliseconds => m_queue.Count > 0 ? 0 : Environment.TickCount64 - Interlocked.Read(ref m_lastWork);

    public bool IsDispatchRequired => Thread.CurrentThread != m_thread;

    public bool Dispatch(Action action) => Enqueue(action, true);

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Enqueue(action, true));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    /// <summary>
    /// One UI thread serves every thread, as the platform's dispatcher serves every window.
    /// </summary>
    public Microsoft.Maui.Dispatching.IDispatcher GetForCurrentThread() => this;

    public void Stop() => m_queue.CompleteAdding();

    public T Run<T>(Func<T> work)
    {
        if (!IsDispatchRequired)
            return work();
        var source = new TaskCompletionSource<T>();
        Dispatch(() =>
        {
            try { source.SetResult(work()); }
            catch (Exception e) { source.SetException(e); }
        });
        return source.Task.GetAwaiter().GetResult();
    }

    #region Qualefen.Threading.IDispatcher

    public void Invoke(Action work) => Dispatch(work);

    public void CallOrInvoke(Action work)
    {
        if (IsDispatchRequired)
            Dispatch(work);
        else
            work();
    }

    public Task InvokeAsync(Action work) => InvokeAsync(() => { work(); return true; });

    public Task<TResult> InvokeAsync<TResult>(Func<TResult> work)
    {
        var source = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try { source.SetResult(work()); }
            catch (Exception e) { source.SetException(e); }
        });
        return source.Task;
    }

    public Task InvokeAsync(Func<Task> work) => InvokeAsync(async () => { await work(); return true; });

    public Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> work) => InvokeAsync<Task<TResult>>(work).Unwrap();

    #endregion

    private bool Enqueue(Action action, bool isWork)
    {
        if (m_queue.IsAddingCompleted)
            return false;
        if (isWork)
            Interlocked.Exchange(ref m_lastWork, Environment.TickCount64);
        try
        {
            m_queue.Add(action);
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    private void Run()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        foreach (var action in m_queue.GetConsumingEnumerable())
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // The platform reports an exception escaping a dispatched callback as unhandled.
                Console.Error.WriteLine($"Unhandled exception on the UI thread: {e}");
            }
        }
    }

    private sealed class Context(UiThread thread) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => thread.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => thread.Run(() => { d(state); return true; });

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>
    /// Ticks on the UI thread; a tick does not count as work for <see cref="IdleMilliseconds"/>.
    /// </summary>
    private sealed class Timer(UiThread thread) : IDispatcherTimer
    {
        private System.Threading.Timer? m_timer;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => m_timer is not null;

        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            var period = Interval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : Interval;
            m_timer = new System.Threading.Timer(_ => thread.Enqueue(OnTick, false), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            m_timer?.Dispose();
            m_timer = null;
        }

        private void OnTick()
        {
            if (m_timer is null)
                return;
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
