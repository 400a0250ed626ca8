using System;
using Autofac.Features.OwnedInstances;

namespace Qualefen
{
    /// <summary>
    /// Raises <see cref="Elapsed"/> every <see cref="Interval"/> while it runs.
    /// </summary>
    public interface ITimer : IDisposable
    {
        bool IsRunning { get; }
        TimeSpan Interval { get; set; }

        event EventHandler Elapsed;

        void Start();
        void Stop();
    }

    /// <summary>
    /// The running flag a timer shares with its callbacks.
    /// </summary>
    public interface ITimerState
    {
        bool IsRunning { get; set; }
    }

    /// <summary>
    /// Creates a stopped timer with the given interval; disposing the Owned wrapper releases it.
    /// </summary>
    public delegate Owned<ITimer> TimerFactory(TimeSpan interval);
}
