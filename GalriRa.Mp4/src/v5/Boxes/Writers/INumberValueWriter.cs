using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Writes a boxed value to a stream
/// </summary>
public interface INumberValueWriter
{
    /// <summary>
    /// Writes the stream as defined by <see cref="numericDataType"/>
    /// </summary>
    /// <param name="numericDataType">Numeric Data Type</param>
    /// <param name="boxedValue">Original data type</param>
    /// <param name="streamWriter">Stream provider</param>
    void Write(NumericDataType numericDataType, object boxedValue, IStreamWriter streamWriter);

    /// <summary>
    /// Writes the stream as deduced from <paramref name="boxedValue"/>
    /// </summary>
    /// <param name="boxedValue">Original data type</param>
    /// <param name="streamWriter">Stream provider</param>
    void Write(object boxedValue, IStreamWriter streamWriter);
}
