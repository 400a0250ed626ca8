/*
 * Calls a handler with the time it is given, at most about once per configured interval, as
 * UpdateTime is called repeatedly.
 */
namespace Qualefen.Services;

using System;

public class TimeClient : ITimeClient
{
    private readonly long m_intervalInTicks;
    private long m_lastNotificationTimeInTicks;

    public TimeClient(Action<long> handler, int intervalInMilliseconds)
    {
        if (intervalInMilliseconds < 1)
            throw new ArgumentOutOfRangeException(nameof(intervalInMilliseconds), "Must be greater than zero.");

        Handler = handler ?? throw new ArgumentNullException(nameof(handler));

        // The interval is converted from milliseconds at 10,000 ticks each, so 100 ms becomes
        // 1,000,000 ticks.
        m_intervalInTicks = intervalInMilliseconds * TimeService.TicksPerMillisecond;
    }

    public Action<long> Handler { get; }

    public void UpdateTime(long systemTimeInTicks)
    {
        // Fires when the time falls exactly on a multiple of the interval, or when at least one
        // interval has passed since the last call. With 40 ms (400,000 ticks), a time of 800,000
        // fires; a time 300,000 ticks after the last call that is not a multiple does not.
        if (systemTimeInTicks % m_intervalInTicks == 0 || (systemTimeInTicks - m_lastNotificationTimeInTicks) >= m_intervalInTicks)
        {
            Handler(systemTimeInTicks);
            m_lastNotificationTimeInTicks = systemTimeInTicks;
        }
    }
}
