namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using System.Collections.Generic;

    using GalriRa.Tags.Schema;

    /// <summary>
    /// One sampling interval shared by a set of channels; a rate table holds one or more of these.
    /// </summary>
    public interface IRateDefinition
    {
        /// <summary>
        /// Gets the interval for all channels in the rate table.
        /// </summary>
        TimeSpan Interval { get; }

        /// <summary>
        /// Gets channels indexed by their id.
        /// </summary>
        IReadOnlyDictionary<ushort, IChannelDefinition> ChannelDefinitions { get; }

        /// <summary>
        /// Determines whether the data has a value at the provided timestamp.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <returns>True if this rate has data for it's channels at the given timestamp.</returns>
        bool HasDataAt(TimeSpan timestamp);

        /// <summary>
        /// Determines whether the data has a value at the provided timestamp.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <returns>True if this rate has data for it's channels at the given timestamp.</returns>
        bool HasDataAt(long timestamp);
    }
}
