/*
 * Stored bit field channel: tag, raw data type and its bit fields.
 */
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments;

public class BitFieldChannel
{
    public string Tag { get; set; }

    public DataType RawDataType { get; set; }

    public List<BitField> BitFields { get; set; } = new();
}
