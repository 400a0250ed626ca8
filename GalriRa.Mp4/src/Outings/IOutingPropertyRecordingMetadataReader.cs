using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes the component that reads v5.X recording property and channel metadata that
    /// allows an outing to be reconstructed. 
    /// </summary>
    public interface IOutingPropertyRecordingMetadataReader
    {
        /// <summary>
        /// Tries to read the metadata associated with the supplied <paramref name="mp4File"/>.
        /// </summary>
        /// <param name="mp4File">The <see cref="IMp4File"/> instance.</param>
        /// <param name="recordingMetadata">When this method returns, contains the <see cref="IRecordingMetadata"/>, if found, or <see cref="default(IRecordingMetadata)"/>, if the operation failed. This parameter is treated as uninitialised.</param>
        /// <returns>True if the operation was successful, otherwise false.</returns>
        bool TryRead(IMp4File mp4File, out IRecordingMetadata recordingMetadata);
    }
}
