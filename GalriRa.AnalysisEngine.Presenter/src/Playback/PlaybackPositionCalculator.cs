/*
 * Computes a new playback position by adding a step to the current one and clamping the result to
 * the range from zero up to a fixed positive duration. An overload takes the rate into account
 * and, when the rate is below zero, turns a positive step into a negative one before clamping.
 */
using System;
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public class PlaybackPositionCalculator : IPlaybackPositionCalculator
{
    private readonly TimeSpan m_duration;
    public PlaybackPositionCalculator(TimeSpan duration)
    { 
        if (duration <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(duration), "Must be positive.");
        m_duration = duration;
    }

    public TimeSpan CalculatePosition(TimeSpan step, TimeSpan currentPosition)
    {
        // The current position must not be negative. The result is then clamped, so with a 60 s
        // duration, position 58 s and step 5 s, the result is 60 s.
        if (currentPosition < TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(currentPosition), "Must be at least 0.");

        TimeSpan newPosition = currentPosition + step;
        if (newPosition < TimeSpan.Zero)
            newPosition = TimeSpan.Zero;
        if (newPosition > m_duration)
            newPosition = m_duration;
        return newPosition;
    }

    public TimeSpan CalculatePosition(TimeSpan step, TimeSpan currentPosition, PlaybackRate rate)
    {
        // For example, when the rate is below zero, step 2 s from position 10 s gives 8 s. A step
        // that is already negative passes through unchanged.
        if (rate < 0 && step > TimeSpan.Zero)
            step = step.Negate();
        return CalculatePosition(step, currentPosition);
    }
}
