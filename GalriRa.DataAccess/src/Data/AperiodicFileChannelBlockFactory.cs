using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Factory for creating <see cref="IAperiodicFileChannelBlock"/>s.
    /// </summary>
    public delegate IAperiodicFileChannelBlock AperiodicFileChannelBlockFactory(TimeSpan startTime, TimeSpan endTime, int numberOfSamples, long offset, int dataLength);
}
