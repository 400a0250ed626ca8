using System.Collections.Generic;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Boxes {
    /// <summary>
    /// A type that converts a <see cref="DictionaryBox"/> into a collection of <see cref="IChannel"/> instances.
    /// </summary>
    public interface IDictionaryBoxConverter {
        /// <summary>
        /// Converts a <see cref="DictionaryBox"/> into a collection of <see cref="IChannel"/> instances.
        /// </summary>
        /// <param name="box">The <see cref="DictionaryBox"/> to convert.</param>
        /// <param name="channelTagsToIdentifierMap">Returns a dictionary container channel tags against their channel identifiers.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>The <see cref="IChannel"/> instance resulting from the conversion.</returns>
        IEnumerable<IChannel> Convert(DictionaryBox box, out IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap, System.Threading.CancellationToken cancellationToken = default);
    }
}
