namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a tacho overlay.
/// </summary>
public interface ITachoOverlay : IOverlay
{
	/// <summary>
	/// Current rpm.
	/// </summary>
	double Rpm { get; }

	/// <summary>
	/// Rpm <see cref="UnitTag"/>.
	/// </summary>
		UnitTag Unit { get; }
}

/// <summary>
/// <see cref="ITachoOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate ITachoOverlay TachoOverlayFactory(bool readDatum);
