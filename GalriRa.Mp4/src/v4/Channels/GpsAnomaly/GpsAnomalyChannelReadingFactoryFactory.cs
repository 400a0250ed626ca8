namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    /// <summary>
    /// Describes a function used to build an initialised instance of <see cref="IGpsAnomalyChannelReadingFactory" />.
    /// </summary>
    /// <param name="gpsAnomalyInfo">An instance of <see cref="IGpsAnomalyInfo"/> that is used to encapsulate detection and correction
    /// of GPS anomaly.</param>
    /// <returns>An instance of <see cref="IGpsAnomalyChannelReadingFactory" />.</returns>
    public delegate IGpsAnomalyChannelReadingFactory GpsAnomalyChannelReadingFactoryFactory(IGpsAnomalyInfo gpsAnomalyInfo);
}
