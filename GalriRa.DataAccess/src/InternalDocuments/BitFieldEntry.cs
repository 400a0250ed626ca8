namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored bit field entry; the value is kept as a 64-bit integer and typed again from the
/// channel's raw data type when read.
/// </summary>
public class BitFieldEntry
{
    public string Tag { get; set; }

    public long Value { get; set; }
}
