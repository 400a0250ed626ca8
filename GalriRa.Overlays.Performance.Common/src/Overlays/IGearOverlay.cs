namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a gear overlay.
/// </summary>
public interface IGearOverlay : IOverlay
{
	/// <summary>
	/// The current vehicle gear.
	/// </summary>
	int Gear { get; }
}

/// <summary>
/// <see cref="IGearOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IGearOverlay GearOverlayFactory(bool readDatum);
