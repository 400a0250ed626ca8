using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// A validator that ensures the specified <see cref="IMp4File"/> instance is an GalriRa file.
    /// </summary>
    public interface IRecordingFileValidator {
        /// <summary>
        /// Validates the specified <paramref name="mp4File"/> and confirms whether it is an GalriRa file.
        /// </summary>
        /// <param name="mp4File">The file to validate.</param>
        /// <param name="dataTrackMetadata">Stores the found <see cref="BoxMetadata"/> instance for the "mdat" box.</param>
        /// <param name="sampleContainerBoxMetadata">Stores the found <see cref="BoxMetadata"/> instance for the "marl" box.</param>
        /// <param name="headerBoxMetadata">Stores the found <see cref="BoxMetadata"/> instance for the "mrlh" box.</param>
        /// <param name="valuesBoxMetadata">Stores the found <see cref="BoxMetadata"/> instance for the "mrlv" box.</param>
        /// <param name="dictionaryBoxMetadata">Stores the found <see cref="BoxMetadata"/> instance for the "mrld" box.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>Whether the specified <paramref name="mp4File"/> instance is an GalriRa file or not.</returns>
        bool Validate(IMp4File mp4File, out BoxMetadata dataTrackMetadata, out BoxMetadata sampleContainerBoxMetadata, out BoxMetadata headerBoxMetadata,
            out BoxMetadata valuesBoxMetadata, out BoxMetadata dictionaryBoxMetadata, System.Threading.CancellationToken cancellationToken = default);
    }
}
