using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// A service that can read a number value of a given type from a stream.
/// </summary>
public interface INumberValueReader
{
    /// <summary>
    /// Reads a value of the given type from a stream.
    /// </summary>
    /// <param name="type">Data type to interpret the stream content as</param>
    /// <param name="streamReader">Provider of bytes</param>
    /// <returns>Interpreted and boxed numeric value</returns>
    object Read(NumericDataType type, IStreamReader streamReader);
}
