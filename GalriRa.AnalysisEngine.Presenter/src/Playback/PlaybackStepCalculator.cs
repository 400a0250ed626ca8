/*
 * Converts a playback rate into the amount of media time one timer tick should advance. Each rate
 * maps to a number of seconds per real second: eight, four, two, one or a half. Forward and
 * backward variants share the same magnitude, so the returned interval is always non-negative and
 * carries no direction. That per-second amount is then scaled by the timer interval given at
 * construction.
 */
using System;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public class PlaybackStepCalculator : IPlaybackStepCalculator
{
    private readonly TimeSpan m_timerInterval;
    public PlaybackStepCalculator(TimeSpan timerInterval)
    { 
        m_timerInterval = timerInterval;
    }

    /// <summary>
    /// Fixed at one second, the per-second amount used for the realtime rates.
    /// </summary>
    public TimeSpan RealTimeInterval => s_realTimeInterval;

    public TimeSpan CalculateAbsoluteInterval(PlaybackRate rate)
    {
        TimeSpan time;

        switch (rate)
        {
            case PlaybackRate.BackEightTimes:
            case PlaybackRate.ForwardEightTimes:
                time = s_factorOfEight;
                break;
            case PlaybackRate.BackFourTimes:
            case PlaybackRate.ForwardFourTimes:
                time = s_factorOfFour;
                break;
            case PlaybackRate.BackTwoTimes:
            case PlaybackRate.ForwardTwoTimes:
                time = s_factorOfTwo;
                break;
            case PlaybackRate.BackRealtime:
            case PlaybackRate.ForwardRealtime:
                time = s_realTimeInterval;
                break;
            case PlaybackRate.BackHalf:
            case PlaybackRate.ForwardHalf:
                time = s_factorOfHalf;
                break;
            default:
                // Any rate outside the ten listed values throws instead of returning a step.
                throw new UnexpectedEnumValueException(nameof(rate), (int)rate, typeof(PlaybackRate));
        }

        // Scales the per-second amount by the timer interval. For example, at ForwardTwoTimes (2s per
        // second) with a 40ms timer, each tick advances 80ms.
        long ticks = time.Ticks * m_timerInterval.Ticks / s_ticksPerSecond;
        return TimeSpan.FromTicks(ticks);
    }

    private static readonly TimeSpan s_realTimeInterval = TimeSpan.FromMilliseconds(1000d);
    private static readonly TimeSpan s_factorOfEight = s_realTimeInterval.Multiply(8);
    private static readonly TimeSpan s_factorOfFour = s_realTimeInterval.Multiply(4);
    private static readonly TimeSpan s_factorOfTwo = s_realTimeInterval.Multiply(2);
    private static readonly TimeSpan s_factorOfHalf = TimeSpan.FromMilliseconds(500d);
    private static readonly long s_ticksPerSecond = TimeSpan.FromSeconds(1).Ticks;
}
