using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Performance.Common.Containers
{
	/// <summary>
	/// Abstraction over a <see cref="IOverlayLayoutContainer"/> factory.
	/// </summary>
	public interface IOverlayLayoutContainerFactory
	{
		/// <summary>
		/// Creates the <see cref="IOverlayLayoutContainer"/> instance with all the
		/// <see cref="IRenderedOverlay"/> instances into the <see cref="IOverlayLayoutContainer.RenderedOverlayCollection"/>.
		/// </summary>
		/// <param name="readDatum">Persist datum for selection context overlays values.</param>
		/// <returns>The registered <see cref="IOverlayLayoutContainer"/> instance.</returns>
		Owned<IOverlayLayoutContainer> Create(bool readDatum);
	}
}
