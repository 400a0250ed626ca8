using System.Collections.Generic;
using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    /// <summary>
    /// Defines a function used to build an initialised instance of <see cref="IGpsAnomalyChannelReadingsReader" />.
    /// </summary>
    /// <param name="channelWriters">A collection of <see cref="IChannelWriter" /> instances that are used 
    /// to write channel information to the underlying <see cref="DataAccess.IChannelWriter{T}" />.</param>
    /// <param name="outingUpdaterCache">An instance of <see cref="IOutingUpdaterCache" />.</param>
    /// <param name="gpsAnomalyInfo">An instance of <see cref="IGpsAnomalyInfo"/> that is used to encapsulate detection and correction
    /// of GPS anomaly.</param>
    /// <returns>An instance of <see cref="IChannelReadingsReader" />.</returns>
    public delegate IGpsAnomalyChannelReadingsReader GpsAnomalyChannelReadingsReaderFactory(IEnumerable<IChannelWriter> channelWriters, IOutingUpdaterCache outingUpdaterCache, IGpsAnomalyInfo gpsAnomalyInfo);
}
