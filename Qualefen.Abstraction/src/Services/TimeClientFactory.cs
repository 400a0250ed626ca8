/*
 * Delegate that creates a time client from a long-valued handler and a millisecond interval.
 */
using System;

namespace Qualefen.Services
{
    public delegate ITimeClient TimeClientFactory( Action<long> handler, int intervalInMilliseconds );
}
