using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines a block of samples within a channel.
    /// </summary>
    public interface IChannelBlock
    {
        /// <summary>
        /// Gets the <see cref="TimeSpan"/> at which the block starts.
        /// </summary>
        TimeSpan StartTime { get; }

        /// <summary>
        /// Gets the <see cref="TimeSpan"/> at which the block ends.
        /// </summary>
        TimeSpan EndTime { get; }

        /// <summary>
        /// Gets the number of samples within the block.
        /// </summary>
        int NumberOfSamples { get; }
    }
}
