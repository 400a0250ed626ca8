using System.Collections.Generic;
using GalriRa.Mp4.Outings;
using GalriRa.Mp4.v4.Channels.GpsAnomaly;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a type that provides the ability to create an instance of <see cref="IChannelReadingsReader" />.
    /// </summary>
    public interface IChannelReadingsReaderFactory {
        /// <summary>
        /// Creates an instance of <see cref="IChannelReadingsReader" /> that is initialised to use
        /// GPS anomaly correction.
        /// </summary>
        /// <param name="channelWriters">A collection of <see cref="IChannelWriter" /> instances that are used 
        /// to write channel information to the underlying <see cref="DataAccess.IChannelWriter{T}" />.</param>
        /// <param name="outingUpdaterCache">An instance of <see cref="IOutingUpdaterCache" />.</param>
        /// <param name="gpsAnomalyInfo">An instance of <see cref="IGpsAnomalyInfo"/> that is used to encapsulate detection and correction
        /// of GPS anomaly.</param>
        /// <returns>An instance of <see cref="IChannelReadingsReader" />.</returns>
        IChannelReadingsReader Create(IEnumerable<IChannelWriter> channelWriters, IOutingUpdaterCache outingUpdaterCache, IGpsAnomalyInfo gpsAnomalyInfo);
    }
}
