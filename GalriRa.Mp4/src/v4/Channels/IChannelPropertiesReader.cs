using System.Collections.Generic;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines a type that provides the ability to read channel properties for individual channels.
    /// </summary>
    public interface IChannelPropertiesReader {
        /// <summary>
        /// Reads channel properties from the supplied <paramref name="streamReader"/>, which is at the position of a <see cref="DictionaryBox">"mrld" box</see>.
        /// </summary>
        /// <param name="streamReader">The <see cref="IStreamReader"/> instance.</param>
        /// <param name="endPosition">The position of the stream at which all channels have been read.</param>
        /// <returns>An instance of <see cref="IChannelProperties"/> containing the read information.</returns>
        IReadOnlyList<IChannelProperties> Read(IStreamReader streamReader, long endPosition);
    }
}
