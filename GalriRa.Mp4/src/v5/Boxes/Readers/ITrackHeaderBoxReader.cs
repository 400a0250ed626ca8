using GalriRa.DataAccess.Mp4.Boxes.Readers;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="TrackHeaderBoxReader"/>.
/// </summary>
public interface ITrackHeaderBoxReader : IFullBoxReader<TrackHeaderBox>
{}
