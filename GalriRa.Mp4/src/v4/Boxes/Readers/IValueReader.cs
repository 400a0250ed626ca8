using Qualefen.IO;

namespace GalriRa.Mp4.v4.Boxes.Readers {
    /// <summary>
    /// A type that encapsulates behavior used to read a value entry in <see cref="ValuesBox">"mrlv" boxes</see>.
    /// </summary>
    /// <typeparam name="T">The type of value to read.</typeparam>
    public interface IValueReader<T> {
        /// <summary>
        /// Reads a value entry in <see cref="ValuesBox">"mrlv" boxes</see>.
        /// </summary>
        /// <param name="streamReader">The <see cref="IStreamReader"/> instance used to read the underlying stream.</param>
        /// <param name="value">The expected <see cref="RecordingPropertyValue"/>.</param>
        /// <param name="typeCode">The type code associated with the value.</param>
        /// <param name="bytesRead">Accumulates the number of bytes read.</param>
        /// <returns>The build value instance of type <typeparamref name="T"/>.</returns>
        T Read(IStreamReader streamReader, RecordingPropertyValue value, DataTypeCode typeCode, ref long bytesRead);
    }
}
