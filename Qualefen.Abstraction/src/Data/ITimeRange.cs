/*
 * Time interval with start, end, duration and a containment test.
 */
using System;

namespace Qualefen.Data
{
    public interface ITimeRange
    {
        TimeSpan Start { get; }
        TimeSpan End { get; }
        TimeSpan Duration { get; }
        bool IsWithinRange(TimeSpan time);
    }
}
