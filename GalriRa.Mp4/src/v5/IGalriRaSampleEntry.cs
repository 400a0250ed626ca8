using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Service interface of <see cref="GalriRaSampleEntry"/>.
/// </summary>
public interface IGalriRaSampleEntry : ISampleEntry
{
}
