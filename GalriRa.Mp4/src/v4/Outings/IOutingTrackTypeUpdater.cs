using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v4.Outings;

/// <summary>
/// Service interface of <see cref="OutingTrackTypeUpdater"/>.
/// </summary>
public interface IOutingTrackTypeUpdater : IOutingComponentUpdater
{
}
