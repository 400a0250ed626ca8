using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Builds an instance of <see cref="IChannelProperties"/>.
    /// </summary>
    /// <param name="identifier">The channel identifier.</param>
    /// <param name="name">The channel name.</param>
    /// <param name="description">The description of the channel.</param>
    /// <param name="quantityTag">The quantity tag assigned to the channel.</param>
    /// <param name="unitTag">The unit tag assigned to the channel.</param>
    /// <param name="flags">The channel <see cref="ChannelFlags"/> instances.</param>
    /// <param name="interval">The channel reading interval in ticks.</param>
    /// <param name="minimumRawValue">The minimum raw integer value the channel is permitted to have.</param>
    /// <param name="maximumRawValue">The maximum raw integer value the channel is permitted to have.</param>
    /// <param name="minimumConvertedValue">The minimum converted engineering value the channel is permitted to have.</param>
    /// <param name="maximumConvertedValue">The maximum converted engineering value the channel is permitted to have.</param>
    /// <param name="multiplier">The multiplier for the interpolation type.</param>
    /// <param name="offset">The offset for the interpolation type.</param>
    /// <param name="interpolationMode">The <see cref="InterpolationMode"/> instance to apply when calibrating.</param>
    public delegate IChannelProperties ChannelPropertiesFactory(uint identifier, string name, string description, string quantityTag, string unitTag, IEnumerable<ChannelFlags> flags,
        ulong interval, int minimumRawValue, int maximumRawValue, double minimumConvertedValue, double maximumConvertedValue, double multiplier, double offset,
        InterpolationMode interpolationMode);
}
