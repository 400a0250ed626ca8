/*
 * Exposes the current delay Value, Reset, and Update taking a nullable too-quick flag.
 */
using System;

namespace Qualefen.Timing
{
    public interface IAdaptiveDelay
    {
        TimeSpan Value { get; }

        void Reset();

        void Update( bool? tooQuick );
    }
}
