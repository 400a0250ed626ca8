using GalriRa.Mp4.v4.Boxes;

namespace GalriRa.Mp4.v4;

/// <summary>
/// Service interface of <see cref="GalriRaV4File"/>.
/// </summary>
public interface IGalriRaV4File : IGalriRaFile<SampleContainerBox>
{
}
