using System.Collections.Generic;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Boxes.Readers {
    /// <summary>
    /// An auxiliary class that encapsulates behavior used to read an unknown value entry in <see cref="ValuesBox">"mrlv" boxes</see>.
    /// </summary>
    public interface IUnknownValueReader {
        /// <summary>
        /// Reads an unknown value entry in <see cref="ValuesBox">"mrlv" boxes</see>.
        /// </summary>
        /// <param name="streamReader">The <see cref="IStreamReader"/> instance used to read the underlying stream.</param>
        /// <param name="nameFourCc">The FourCC of the value entry name.</param>
        /// <param name="typeCode">The type code associated with the causing failure.</param>
        /// <param name="outingProperties">The list of properties parsed so far.</param>
        /// <param name="valueEntries">The list of value entries parsed so far.</param>
        /// <param name="bytesRead">Accumulates the number of bytes read.</param>
        void Read(IStreamReader streamReader, uint nameFourCc, DataTypeCode typeCode,
            ICollection<IOutingProperty> outingProperties, ICollection<IValueEntry> valueEntries, ref long bytesRead);
    }
}
