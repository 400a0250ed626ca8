namespace GalriRa.Overlays.Performance.Common.Containers;

/// <summary>
/// Abstraction over a class containing all <see cref="IOverlayLayoutContainerFactory"/>
/// factories.
/// </summary>
public interface IOverlayLayoutContainerFactoryRepository
{
	/// <summary>
	/// Adds the <see cref="IOverlayLayoutContainerFactory"/> factory to the
	/// repository with the target <see cref="OverlayGroupTag"/> tag.
	/// </summary>
	/// <param name="overlayGroupTag">
	/// <see cref="OverlayGroupTag"/> tag to create <see cref="IOverlayLayoutContainerFactory"/>
	/// for.
	/// </param>
	/// <param name="factory">Factory to associate with the <see cref="OverlayGroupTag"/> tag</param>
	void Add(OverlayGroupTag overlayGroupTag, IOverlayLayoutContainerFactory factory);

	/// <summary>
	/// Returns the <see cref="IOverlayLayoutContainerFactory"/> for the target <see cref="OverlayGroupTag"/>
	/// or the default factory instance if the <see cref="OverlayGroupTag"/> is not registered.
	/// </summary>
	/// <param name="overlayGroupTag"><see cref="OverlayGroupTag"/> tag to get factory for</param>
	/// <returns>
	/// <see cref="IOverlayLayoutContainerFactory"/> factory for the target
	/// <see cref="OverlayGroupTag"/>.
	/// </returns>
	IOverlayLayoutContainerFactory GetFor(OverlayGroupTag overlayGroupTag);
}
