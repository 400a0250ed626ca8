namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over an electric vehicle power gauge overlay.
/// </summary>
public interface IElectricVehiclePowerGaugeOverlay : IOverlay
{
	/// <summary>
	/// Current electric vehicle power
	/// </summary>
	double ElectricVehiclePower { get; }
}

/// <summary>
/// <see cref="IElectricVehiclePowerGaugeOverlay"/> delegate factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IElectricVehiclePowerGaugeOverlay ElectricVehiclePowerGaugeOverlayFactory(bool readDatum);
