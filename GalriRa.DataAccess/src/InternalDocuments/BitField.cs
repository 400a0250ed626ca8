/*
 * Stored bit field: its tag, a default entry and further entries.
 */
namespace GalriRa.DataAccess.InternalDocuments;

public class BitField
{
    public string Tag { get; set; }

    public BitFieldEntry DefaultEntry { get; set; }

    public List<BitFieldEntry> BitFieldEntries { get; set; } = new();
}
