using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a type that converts a <see cref="IChannelProperties"/> instance into an
    /// <see cref="IChannel"/> instance.
    /// </summary>
    public interface IChannelPropertiesConverter {
        /// <summary>
        /// Converts a <see cref="IChannelProperties"/> instance into an <see cref="IChannel"/> instance.
        /// </summary>
        /// <param name="channelProperties">The <see cref="IChannelProperties"/> to convert.</param>
        /// <returns>The resulting <see cref="IChannel"/> instance.</returns>
        IChannel ConvertTo(IChannelProperties channelProperties);
    }
}
