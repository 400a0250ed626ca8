using GalriRa.Overlays.Performance.Common.Containers;

namespace GalriRa.Overlays.Performance.Osprey.Containers;

/// <summary>
/// Abstraction over the factory of the timing layout's <see cref="IOverlayLayoutContainer"/>.
/// </summary>
public interface ITimingOverlayLayoutContainerFactory : IOverlayLayoutContainerFactory
{
}
