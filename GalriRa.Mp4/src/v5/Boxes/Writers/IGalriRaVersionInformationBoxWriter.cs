using GalriRa.DataAccess.Mp4.Boxes.Writers;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="GalriRaVersionInformationBoxWriter"/>.
/// </summary>
public interface IGalriRaVersionInformationBoxWriter : IBoxWriter<GalriRaVersionInformationBox>
{}
