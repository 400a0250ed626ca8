namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a vehicle speed overlay.
/// </summary>
public interface IVehicleSpeedOverlay : IOverlay
{
	/// <summary>
	/// Vehicle speed.
	/// </summary>
	double Speed { get; }

	/// <summary>
	/// Speed <see cref="UnitTag"/>.
	/// </summary>
	UnitTag Unit { get; }
}

/// <summary>
/// <see cref="IVehicleSpeedOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IVehicleSpeedOverlay VehicleSpeedOverlayFactory(bool readDatum);
