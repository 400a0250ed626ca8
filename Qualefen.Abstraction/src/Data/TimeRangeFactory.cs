/*
 * Delegate that creates an ITimeRange from start and end times.
 */
using System;

namespace Qualefen.Data
{
    public delegate ITimeRange TimeRangeFactory(TimeSpan start, TimeSpan end);
}
