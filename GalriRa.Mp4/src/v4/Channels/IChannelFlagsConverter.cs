using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Provides the ability to convert channel flags.
    /// </summary>
    public interface IChannelFlagsConverter {
        /// <summary>
        /// Converts the specified <paramref name="value"/> to an enumerable collection of <see cref="ChannelFlags"/>.
        /// </summary>
        /// <param name="value">The value to convert from.</param>
        /// <returns>The result of the conversion.</returns>
        IEnumerable<ChannelFlags> ConvertTo(uint value);

        /// <summary>
        /// Converts the specified <paramref name="flags"/> to an unsigned integer. 
        /// </summary>
        /// <param name="flags">The collection of <see cref="ChannelFlags"/> instances to convert from.</param>
        /// <returns>The result of the conversion.</returns>
        uint ConvertFrom(IEnumerable<ChannelFlags> flags);
    }
}
