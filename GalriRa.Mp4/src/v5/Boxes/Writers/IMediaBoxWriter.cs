using GalriRa.DataAccess.Mp4.Boxes.Writers;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="MediaBoxWriter"/>.
/// </summary>
public interface IMediaBoxWriter : IBoxWriter<MediaBox>
{}
