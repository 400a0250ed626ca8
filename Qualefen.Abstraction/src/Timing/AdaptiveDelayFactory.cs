/*
 * Creates an adaptive delay from an initial delay, up and down factors and bounds.
 */
using System;

namespace Qualefen.Timing
{
    public delegate IAdaptiveDelay AdaptiveDelayFactory( TimeSpan initialDelay, double upFactor, TimeSpan maxDelay, double downFactor, TimeSpan minDelay );
}
