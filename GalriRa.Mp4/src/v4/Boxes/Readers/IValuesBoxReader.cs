using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.v4.Boxes.Readers {
    /// <summary>
    /// An auxiliary class used to convert a <see cref="BoxMetadata">"mrlv" box</see> into a <see cref="ValuesBox"/> object.
    /// </summary>
    public interface IValuesBoxReader {
        /// <summary>
        /// Reads the provided <see cref="BoxMetadata">"mrlv" box</see> into a <see cref="ValuesBox"/> object.
        /// </summary>
        /// <param name="valuesBoxMetadata">The <see cref="BoxMetadata">"mrlv" box</see> to read.</param>
        /// <param name="streamReader">The <see cref="BoxMetadata">IStreamReader</see> instance to which the <paramref name="valuesBoxMetadata"/> has been written.</param>
        /// <returns>An instance of <see cref="ValuesBox"/> containing the read values.</returns>
        ValuesBox Read(BoxMetadata valuesBoxMetadata, IStreamReader streamReader);
    }
}
