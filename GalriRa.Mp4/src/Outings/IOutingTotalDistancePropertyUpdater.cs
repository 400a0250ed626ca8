namespace GalriRa.Mp4.Outings;

/// <summary>
/// Service interface of <see cref="OutingTotalDistancePropertyUpdater"/>.
/// </summary>
public interface IOutingTotalDistancePropertyUpdater : IOutingComponentUpdater
{
}
