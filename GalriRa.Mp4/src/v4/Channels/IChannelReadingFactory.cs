using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a type that builds instances of <see cref="IChannelReading"/>.
    /// </summary>
    public interface IChannelReadingFactory {
        /// <summary>
        /// Creates an instance of <see cref="IChannelReading"/> based on absolute channel reading header details.
        /// </summary>
        /// <param name="writer">The <see cref="IChannelWriter"/> instance used to write the channel value to the Outing.C# file.</param>
        /// <param name="header">Header details.</param>
        /// <param name="reader"><see cref="IStreamReader"/> instance from which to read the value and timestamp.</param>
        /// <returns>An initialised instance of <see cref="IChannelReading"/>.</returns>
        IChannelReading CreateAbsolute(IChannelWriter writer, IAbsoluteChannelReadingHeader header, IStreamReader reader);

        /// <summary>
        /// Creates an instance of <see cref="IChannelReading"/> based on relative channel reading header details.
        /// </summary>
        /// <param name="writer">The <see cref="IChannelWriter"/> instance used to write the channel value to the Outing.C# file.</param>
        /// <param name="value">The channel value.</param>
        /// <param name="lastTimestamp">The timestamp of the last channel reading.</param>
        /// <param name="reader"><see cref="IStreamReader"/> instance from which to read the value and timestamp.</param>
        /// <returns>An initialised instance of <see cref="IChannelReading"/>.</returns>
        IChannelReading CreateRelative(IChannelWriter writer, int value, TimeSpan lastTimestamp, IStreamReader reader);
    }
}
