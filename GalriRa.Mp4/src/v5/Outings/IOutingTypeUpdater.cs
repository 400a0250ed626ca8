using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v5.Outings;

/// <summary>
/// Service interface of <see cref="OutingTypeUpdater"/>.
/// </summary>
public interface IOutingTypeUpdater : IOutingComponentUpdater
{
}
