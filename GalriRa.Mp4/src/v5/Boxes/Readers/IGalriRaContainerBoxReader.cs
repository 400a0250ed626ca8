namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="GalriRaContainerBoxReader"/>.
/// </summary>
public interface IGalriRaContainerBoxReader : IBoxReader<GalriRaContainerBox>
{}
