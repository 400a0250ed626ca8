/*
 * Reads an untyped SI value of the given storage type from a stream.
 */
using Qualefen.IO;

namespace GalriRa.Mp4.v5;

public interface ISiValueReader
{
    ISiValue ReadValue(
        ushort quantityUnitId,
        NumericDataType type,
        IStreamReader streamReader
    );
}
