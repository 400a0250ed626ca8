using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines an <see cref="IChannelBlock"/> with evenly spaced samples.
    /// </summary>
    public interface IPeriodicChannelBlock : IChannelBlock
    {
        /// <summary>
        /// Gets a flag indicating whether the block is part of a sequential group.
        /// </summary>
        bool IsContinuous { get; }

        /// <summary>
        /// Gets the time between samples.
        /// </summary>
        TimeSpan SamplingInterval { get; }
    }
}
