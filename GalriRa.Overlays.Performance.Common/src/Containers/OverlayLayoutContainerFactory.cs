using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Performance.Common.Containers;

/// <summary>
/// Overlay layout <see cref="IOverlayLayoutContainer"/> factory.
/// </summary>
public class OverlayLayoutContainerFactory : IOverlayLayoutContainerFactory
{
	/// <summary>
	/// The <see cref="Func{TResult}"/> to the factory for <see cref="IOverlayLayoutContainer"/>
	/// instance.
	/// </summary>
	private readonly Func<Owned<IOverlayLayoutContainer>> m_overlayLayoutContainerFactory;

	/// <inheritdoc cref="OverlayLayoutContainerFactory"/>
	public OverlayLayoutContainerFactory(
		Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory)
	{
		m_overlayLayoutContainerFactory = overlayLayoutContainerFactory
			.ThrowIfNull(nameof(overlayLayoutContainerFactory));
	}

	/// <inheritdoc/>
	public Owned<IOverlayLayoutContainer> Create(bool readDatum)
	{
		// The caller takes the Owned wrapper and disposes it, which releases the container and its
		// lifetime scope.
		Owned<IOverlayLayoutContainer> container = m_overlayLayoutContainerFactory();
		container.Value.AddAll(CreateRenderedOverlays(readDatum));

		return container;
	}

	/// <summary>
	/// Creates the <see cref="IRenderedOverlay"/> collection for this <see cref="IOverlayLayoutContainer"/>.
	/// </summary>
	/// <param name="readDatum">Persist datum for selection context overlays values.</param>
	/// <returns>The <see cref="IRenderedOverlay"/> collection.</returns>
	protected virtual IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
	{
		// Returns no overlays here; derived factories override this to fill the layout, otherwise
		// the container is empty.
		return Enumerable.Empty<IRenderedOverlay>();
	}
}
