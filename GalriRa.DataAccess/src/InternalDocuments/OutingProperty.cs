using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored outing property; the value is kept as text and parsed by its type tag when read.
/// </summary>
public class OutingProperty
{
    public string Tag { get; set; }

    public string Value { get; set; }

    public DataType DataType { get; set; }

    /// <summary>
    /// Default (unset) in records written before type tags existed.
    /// </summary>
    public OutingPropertyTypeTag OutingPropertyTypeTag { get; set; }

    public string QuantityTag { get; set; }

    /// <summary>
    /// Quantity of the old unit scheme, read only when no QuantityTag is stored.
    /// </summary>
    public Quantity Quantity { get; set; }

    public int Version { get; set; }
}
