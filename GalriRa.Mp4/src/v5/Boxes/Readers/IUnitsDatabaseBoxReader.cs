namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="UnitsDatabaseBoxReader"/>.
/// </summary>
public interface IUnitsDatabaseBoxReader : IBoxReader<UnitsDatabaseBox>
{}
