using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace GalriRa.Apex.Tests.UI;

/// <summary>
/// Test stand-ins for the MAUI platform services a headless run lacks: the dispatcher (work runs
/// at once on the calling thread, delayed work and timer ticks on the thread pool) and the named
/// font sizes. Install() must run before MAUI bindable objects are made.
/// </summary>
public sealed class MauiTestPlatform : IDispatcher, IDispatcherProvider, IFontNamedSizeService
{
    private static readonly MauiTestPlatform s_instance = new();

    static MauiTestPlatform()
    {
        DispatcherProvider.SetCurrent(s_instance);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(s_instance);
    }

    public static void Install() => _ = s_instance;

    public bool IsDispatchRequired => false;

    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer();

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 10 + 2 * (int)size;

    private sealed class Timer : IDispatcherTimer
    {
        private System.Threading.Timer m_timer;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => m_timer is not null;

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            m_timer = new System.Threading.Timer(_ =>
            {
                if (!IsRepeating)
                    Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }, null, Interval, IsRepeating ? Interval : System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            m_timer?.Dispose();
            m_timer = null;
        }
    }
}

/// <summary>
/// UIModule hands its container to MAUI's static DependencyService: tests that build it run
/// apart from the others.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class MauiStaticsCollection
{
    public const string Name = "MAUI statics";
}
