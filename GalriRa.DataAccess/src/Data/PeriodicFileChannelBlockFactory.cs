using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Factory for creating <see cref="IPeriodicFileChannelBlock"/>s.
    /// </summary>
    public delegate IPeriodicFileChannelBlock PeriodicFileChannelBlockFactory(TimeSpan startTime, int numberOfSamples, long offset, int dataLength, TimeSpan samplingInterval, bool isContinuous = true);
}
