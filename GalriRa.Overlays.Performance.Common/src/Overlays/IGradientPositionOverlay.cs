namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a gradient position overlay.
/// </summary>
public interface IGradientPositionOverlay : IOverlay
{
	/// <summary>
	/// The current gradient position.
	/// </summary>
	double Position { get; }
}
