using GalriRa.Overlays.Performance.Common.Containers;

namespace GalriRa.Overlays.Performance.Osprey.Containers.Repositories;

/// <summary>
/// Abstraction over the repository of the Osprey layout container factories.
/// </summary>
public interface IOspreyOverlayLayoutContainerFactoryRepository : IOverlayLayoutContainerFactoryRepository
{
}
