namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="OutingPropertiesBoxReader"/>.
/// </summary>
public interface IOutingPropertiesBoxReader : IBoxReader<OutingPropertiesBox>
{}
