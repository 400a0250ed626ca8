using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Boxes;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="MediaHeaderBoxWriter"/>.
/// </summary>
public interface IMediaHeaderBoxWriter : IFullBoxWriter<MediaHeaderBox>
{}
