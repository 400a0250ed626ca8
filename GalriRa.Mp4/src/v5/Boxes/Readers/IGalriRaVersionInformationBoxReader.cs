namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="GalriRaVersionInformationBoxReader"/>.
/// </summary>
public interface IGalriRaVersionInformationBoxReader : IBoxReader<GalriRaVersionInformationBox>
{}
