namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="UnitsDatabaseBoxWriter"/>.
/// </summary>
public interface IUnitsDatabaseBoxWriter : IDictionaryBoxWriter<ushort, string, UnitsDatabaseBox>
{}
