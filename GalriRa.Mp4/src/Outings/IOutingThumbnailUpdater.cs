namespace GalriRa.Mp4.Outings;

/// <summary>
/// Service interface of <see cref="OutingThumbnailUpdater"/>.
/// </summary>
public interface IOutingThumbnailUpdater : IOutingComponentUpdater
{
}
