namespace GalriRa.Mp4.v4.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="UnsignedIntValueReader"/>.
/// </summary>
public interface IUnsignedIntValueReader : IValueReader<uint>
{
}
