using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Provides the ability to access channel properties.
    /// </summary>
    public interface IChannelProperties {
        /// <summary>
        /// The channel identifier.
        /// </summary>
        uint Identifier { get; }

        /// <summary>
        /// The channel name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The description of the channel.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The quantity tag assigned to the channel.
        /// </summary>
        string QuantityTag { get; }

        /// <summary>
        /// The unit tag assigned to the channel.
        /// </summary>
        string UnitTag { get; }

        /// <summary>
        /// The channel <see cref="ChannelFlags"/> instances.
        /// </summary>
        IEnumerable<ChannelFlags> Flags { get; }

        /// <summary>
        /// The channel reading interval in ticks.
        /// </summary>
        ulong Interval { get; }

        /// <summary>
        /// The minimum raw integer value the channel is permitted to have.
        /// </summary>
        int MinimumRawValue { get; }

        /// <summary>
        /// The maximum raw integer value the channel is permitted to have.
        /// </summary>
        int MaximumRawValue { get; }

        /// <summary>
        /// The minimum converted engineering value the channel is permitted to have.
        /// </summary>
        double MinimumConvertedValue { get; }

        /// <summary>
        /// The maximum converted engineering value the channel is permitted to have.
        /// </summary>
        double MaximumConvertedValue { get; }

        /// <summary>
        /// The multiplier for the interpolation type.
        /// </summary>
        double Multiplier { get; }

        /// <summary>
        /// The offset for the interpolation type.
        /// </summary>
        double Offset { get; }

        /// <summary>
        /// The <see cref="InterpolationMode"/> instance to apply when calibrating.
        /// </summary>
        InterpolationMode InterpolationMode { get; }
    }
}
