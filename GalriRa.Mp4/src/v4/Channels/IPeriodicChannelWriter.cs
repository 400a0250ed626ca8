using System;
using GalriRa.DataAccess;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Provides the ability to access channel writer behaviors that are specific to periodic channels.
    /// </summary>
    public interface IPeriodicChannelWriter : IChannelWriter {
        /// <summary>
        /// The interval used by the channel to record channel readings.
        /// </summary>
        TimeSpan Interval { get; }
    }
}
