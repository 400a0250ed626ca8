namespace GalriRa.Mp4.v4.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="UnsignedLongValueReader"/>.
/// </summary>
public interface IUnsignedLongValueReader : IValueReader<ulong>
{
}
