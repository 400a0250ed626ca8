using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

/// <summary>
/// A value stored together with its quantity unit ID and storage type.
/// </summary>
public interface ISiValue
{
    ushort QuantityUnitId { get; }

    /// <summary>
    /// Determines the CLR type held in BoxedValue.
    /// </summary>
    NumericDataType StorageType { get; }

    /// <summary>
    /// Returns the underlying value of the 
    /// <see cref="StorageType"/>
    /// packed into an 
    /// <see cref="object"/>.
    /// </summary>
    object BoxedValue { get; }
}
