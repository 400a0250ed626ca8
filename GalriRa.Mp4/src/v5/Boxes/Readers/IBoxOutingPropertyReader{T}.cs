namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Typed reader of one property value.
/// </summary>
public interface IBoxOutingPropertyReader<T> : IBoxOutingPropertyReader
{
}
