using System.Collections.Generic;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Defines the required methods for converting an <see cref="IGalriRaV4File"/> instance.
    /// </summary>
    public interface IRecordingFileConverter {
        /// <summary>
        /// Converts the specified <see cref="IGalriRaV4File"/> instance to an <see cref="DataAccess.Documents.IOuting" />.
        /// </summary>
        /// <param name="file">The <see cref="IGalriRaV4File"/> to convert.</param>
        /// <param name="channelTagsToIdentifierMap">Returns a dictionary container channel tags against their channel identifiers.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>Returns a converted <see cref="DataAccess.Documents.IOuting" /> instance.</returns>
        DataAccess.Documents.IOuting Convert(IGalriRaV4File file, out IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap, System.Threading.CancellationToken cancellationToken = default);
    }
}
