using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly {
    /// <summary>
    /// Defines a type that builds instances of <see cref="IGpsAnomalyChannelReading"/>.
    /// </summary>
    public interface IGpsAnomalyChannelReadingFactory {
        /// <summary>
        /// Creates an instance of <see cref="IGpsAnomalyChannelReading"/>.
        /// </summary>
        /// <param name="writer">The <see cref="IChannelWriter"/> instance used to write the channel value to the Outing.C# file.</param>
        /// <param name="header">Header details.</param>
        /// <param name="lastTimestamp">The timestamp of the last <see cref="IChannelReading"/>.</param>
        /// <param name="reader"><see cref="IStreamReader"/> instance from which to read the value and timestamp.</param>
        /// <returns>An initialised instance of <see cref="IChannelReading"/>.</returns>
        IGpsAnomalyChannelReading CreateAbsolute(IChannelWriter writer, IAbsoluteChannelReadingHeader header, TimeSpan lastTimestamp, IStreamReader reader);

        /// <summary>
        /// Creates an instance of <see cref="IGpsAnomalyChannelReading"/>.
        /// </summary>
        /// <param name="writer">The <see cref="IChannelWriter"/> instance used to write the channel value to the Outing.C# file.</param>
        /// <param name="value">Channel reading value.</param>
        /// <param name="lastRelativeTimestamp">The last timestamp of the last relative reading.</param>
        /// <param name="lastChannelTimestamp">The last timestamp of the channel being read.</param>
        /// <param name="reader"><see cref="IStreamReader"/> instance from which to read the value and timestamp.</param>
        /// <returns>An initialised instance of <see cref="IChannelReading"/>.</returns>
        IGpsAnomalyChannelReading CreateRelative(IChannelWriter writer, int value, TimeSpan lastRelativeTimestamp, TimeSpan lastChannelTimestamp, IStreamReader reader);
    }
}
