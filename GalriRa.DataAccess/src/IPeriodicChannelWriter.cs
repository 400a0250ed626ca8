using System;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines an <see cref="IChannelWriter"/> for periodic channels.
    /// </summary>
    public interface IPeriodicChannelWriter : IChannelWriter
    {
        /// <summary>
        /// Gets the number of samples in the buffer.
        /// </summary>
        int NumberOfSamplesInBuffer { get; }

        /// <summary>
        /// Gets the number of samples in the current block.
        /// </summary>
        int NumberOfSamplesInCurrentBlock { get; }

        /// <summary>
        /// Gets the sampling interval.
        /// </summary>
        TimeSpan Interval { get; }
    }
}
