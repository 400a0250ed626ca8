using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Provides a contract for using <see cref="IBoxOutingProperty{T}" /> in an untyped context and thereby avoiding delegation.
/// </summary>
public interface IBoxOutingProperty
{
    string Tag { get; }

    /// <summary>
    /// The value boxed as object; cast it according to PropertyType.
    /// </summary>
    object BoxedValue { get; }
    
    MP4PropertyType PropertyType { get; }
}
