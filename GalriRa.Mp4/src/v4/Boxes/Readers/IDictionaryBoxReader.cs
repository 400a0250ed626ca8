using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.v4.Boxes.Readers {
    /// <summary>
    /// An auxiliary class used to convert a <see cref="BoxMetadata">"mrld" box</see> into a <see cref="DictionaryBox"/> object.
    /// </summary>
    public interface IDictionaryBoxReader {
        /// <summary>
        /// Reads the provided <see cref="BoxMetadata">"mrld" box</see> into a <see cref="DictionaryBox"/> object.
        /// </summary>
        /// <param name="dictionaryBoxMetadata">The <see cref="BoxMetadata">"mrld" box</see> to read.</param>
        /// <param name="streamReader">The <see cref="BoxMetadata">IStreamReader</see> instance to which the <paramref name="dictionaryBoxMetadata"/> has been written.</param>
        /// <returns>An instance of <see cref="DictionaryBox"/> containing the read values.</returns>
        DictionaryBox Read(BoxMetadata dictionaryBoxMetadata, IStreamReader streamReader);
    }
}
