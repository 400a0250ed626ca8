/*
 * Keeps a local time and an optional synchronized time, each with a start time, and drives
 * registered clients from a 20 ms timer. Start records the start times and creates the timer the
 * first time it is called. Reset clears the start times and disposes the timer. On each tick,
 * every client in a snapshot of the bag is given Duration, the ticks elapsed since LocalStartTime,
 * and the clients run in parallel. Clients register with an interval that is a multiple of 20 ms
 * and are removed by handler reference.
 */
namespace Qualefen.Services;

using Autofac.Features.OwnedInstances;

using Qualefen.Extensions;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class TimeService : ITimeService
{
    /// <summary>
    /// Serializes Start, Reset and the rebuild of the bag in RemoveClient. AddClient does not take
    /// it and relies on ConcurrentBag being safe for concurrent adds.
    /// </summary>
    private readonly object m_lock = new();
    private readonly ConcurrentBag<ITimeClient> m_clients = new();

    private bool m_isDisposed;

    private readonly IClockService m_clock;
    private readonly TimerFactory m_timerFactory;
    private readonly TimeClientFactory m_timeClientFactory;

    private Func<long, long>? m_getSynchronizedTime;

    private Owned<ITimer>? m_timer;

    /// <summary>
    /// This is the timer period. AddClient only accepts client intervals that are whole multiples
    /// of it, so client deadlines line up with ticks.
    /// </summary>
    private const int s_intervalInMilliseconds = 20;

    public TimeService(IClockService clock, TimerFactory timerFactory, TimeClientFactory timeClientFactory)
    {
        m_clock = clock.ThrowIfNull();
        m_timerFactory = timerFactory.ThrowIfNull();
        m_timeClientFactory = timeClientFactory.ThrowIfNull();
    }

    #region IDisposable

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!m_isDisposed)
        {
            if (disposing)
            {
                Owned<ITimer>? timer = m_timer;

                if (timer is not null)
                {
                    // The handler is unhooked before the timer is disposed, so the timer no longer
                    // refers back to this service.
                    timer.Value.Elapsed -= m_timer_Elapsed;
                    timer.Dispose();
                }
            }

            m_isDisposed = true;
        }
    }

    #endregion

    public long LocalTime => m_clock.Now.Ticks;

    /// <summary>
    /// Passes the current local ticks through the provider, and falls back to the local time when
    /// no provider is set.
    /// </summary>
    public long SyncedTime => m_getSynchronizedTime?.Invoke(LocalTime) ?? LocalTime;

    /// <summary>
    /// Before Start, or after Reset, LocalStartTime is 0, so Duration equals the raw local ticks.
    /// </summary>
    public long Duration => LocalTime - LocalStartTime;

    public long LocalStartTime { get; private set; }

    public long SyncedStartTime { get; private set; }

    /// <summary>
    /// Ticks per second. Together with TicksPerMillisecond this gives 10,000 ticks per millisecond.
    /// </summary>
    public static long Frequency => 10_000_000;

    public static long TicksPerMillisecond => 10_000;

    public Func<long, long>? SyncedTimeProvider
    {
        get => m_getSynchronizedTime;
        set
        {
            // Null can always be assigned, and a provider can be set when none exists. Replacing
            // an existing provider therefore needs a null assignment first.
            if (value is not null && m_getSynchronizedTime is not null)
                throw new NotSupportedException("Setting time synchronization handler when one is already configured.");

            m_getSynchronizedTime = value;
        }
    }

    public void Start()
    {
        lock (m_lock)
        {
            // A second Start records new start times but keeps the existing timer, because the
            // timer is created only when m_timer is null.
            LocalStartTime = LocalTime;

            SyncedStartTime =
                m_getSynchronizedTime is null
                    ? LocalStartTime
                    : m_getSynchronizedTime(LocalStartTime);

            if (m_timer is null)
            {
                m_timer = m_timerFactory(TimeSpan.FromMilliseconds(s_intervalInMilliseconds));
                m_timer.Value.Elapsed += m_timer_Elapsed;

                m_timer.Value.Start();
            }
        }
    }

    public void Reset()
    {
        lock (m_lock)
        {
            LocalStartTime = 0;
            SyncedStartTime = 0;

            if (m_timer is not null)
            {
                m_timer.Value.Elapsed -= m_timer_Elapsed;

                m_timer.Value.Stop();
                m_timer.Dispose();
                m_timer = null;
            }
        }
    }

    public void AddClient(Action<long> handler, int timeIntervalInMs)
    {
        handler.ThrowIfNull();

        // For example, 40 and 60 are accepted, while 10 (below 20) and 50 (not a multiple of 20)
        // throw.
        if (timeIntervalInMs < s_intervalInMilliseconds || timeIntervalInMs % s_intervalInMilliseconds != 0)
            throw new ArgumentOutOfRangeException(nameof(timeIntervalInMs), $"Must be a multiple of {s_intervalInMilliseconds}.");

        m_clients.Add(m_timeClientFactory(handler, timeIntervalInMs));
    }

    public void RemoveClient(Action<long> handler)
    {
        handler.ThrowIfNull();

        // If the same handler was added more than once, one registration is removed per call.
        ITimeClient? client = m_clients.FirstOrDefault(cd => cd.Handler == handler);

        // An unknown handler returns without taking the lock or touching the bag.
        if (client is null)
            return;

        lock (m_lock)
        {
            // ConcurrentBag cannot remove a chosen item, so the bag is drained and every client
            // except the matched instance is added back.
            var remaining = new List<ITimeClient>();

            while (m_clients.TryTake(out ITimeClient? taken))
            {
                if (!ReferenceEquals(taken, client))
                    remaining.Add(taken!);
            }

            foreach (ITimeClient other in remaining)
                m_clients.Add(other);
        }
    }

    private void m_timer_Elapsed(object? sender, EventArgs e)
    {
        // ToArray takes a snapshot, so clients added or removed during a tick do not affect this
        // pass. Duration is read separately for each client, so clients may receive slightly
        // different values.
        Parallel.ForEach(
            m_clients.ToArray(),
            client => client.UpdateTime(Duration)
        );
    }
}
