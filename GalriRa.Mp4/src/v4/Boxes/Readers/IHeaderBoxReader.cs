using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.v4.Boxes.Readers {
    /// <summary>
    /// An auxiliary class used to convert a <see cref="BoxMetadata">"mrlh" box</see> into a <see cref="HeaderBox"/> object.
    /// </summary>
    public interface IHeaderBoxReader {
        /// <summary>
        /// Reads the provided <see cref="BoxMetadata">"mrlh" box</see> into a <see cref="HeaderBox"/> object.
        /// </summary>
        /// <param name="boxHeaderMetadata">The <see cref="BoxMetadata">"mrlh" box</see> to read.</param>
        /// <param name="streamReader">The <see cref="BoxMetadata">IStreamReader</see> instance to which the <paramref name="boxHeaderMetadata"/> has been written.</param>
        /// <returns>An instance of <see cref="HeaderBox"/> containing the read values.</returns>
        HeaderBox Read(BoxMetadata boxHeaderMetadata, IStreamReader streamReader);
    }
}
