namespace GalriRa.Overlays.Performance.Common.Containers;

/// <summary>
/// Overlay layout <see cref="IOverlayLayoutContainer"/> factory repository.
/// </summary>
public abstract class OverlayLayoutContainerFactoryRepository : IOverlayLayoutContainerFactoryRepository
{
	/// <summary>
	/// The <see cref="IEternalCache{TKey, TValue}"/> instance containing the registered
	/// <see cref="IOverlayLayoutContainerFactory"/> entires by <see cref="OverlayGroupTag"/>.
	/// </summary>
	private readonly IEternalCache<OverlayGroupTag, IOverlayLayoutContainerFactory> m_cache;

	/// <summary>
	/// The value returned from <see cref="IOverlayLayoutContainerFactoryRepository.GetFor(OverlayGroupTag)"/>
	/// if the target <see cref="OverlayGroupTag"/> has no entires.
	/// </summary>
	private readonly IOverlayLayoutContainerFactory m_defaultFactory;

	/// <inheritdoc cref="OverlayLayoutContainerFactoryRepository"/>
	protected OverlayLayoutContainerFactoryRepository(
		IEternalCache<OverlayGroupTag, IOverlayLayoutContainerFactory> cache,
		IOverlayLayoutContainerFactory defaultFactory)
	{
		m_cache = cache.ThrowIfNull(nameof(cache));
		m_defaultFactory = defaultFactory.ThrowIfNull(nameof(defaultFactory));
	}

	/// <inheritdoc/>
	public void Add(OverlayGroupTag overlayGroupTag, IOverlayLayoutContainerFactory factory)
	{
		// Assigning by index replaces an earlier factory for the same tag instead of throwing on a
		// duplicate.
		m_cache[overlayGroupTag] = factory;
	}

	/// <inheritdoc/>
	public IOverlayLayoutContainerFactory GetFor(OverlayGroupTag overlayGroupTag)
	{
		// Unregistered tags fall back to the default factory, so this never returns null.
		if (!m_cache.TryGetValue(overlayGroupTag, out IOverlayLayoutContainerFactory? factory))
		{
			factory = m_defaultFactory;
		}

		return factory;
	}
}
