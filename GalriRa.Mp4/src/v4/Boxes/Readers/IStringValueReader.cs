namespace GalriRa.Mp4.v4.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="StringValueReader"/>.
/// </summary>
public interface IStringValueReader : IValueReader<string>
{
}
