using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Service interface of <see cref="GalriRaV5File"/>.
/// </summary>
public interface IGalriRaV5File : IGalriRaFile<GalriRaBox>
{
}
