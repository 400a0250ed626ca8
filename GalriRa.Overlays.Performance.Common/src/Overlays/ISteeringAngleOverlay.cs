namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a steering angle overlay.
/// </summary>
public interface ISteeringAngleOverlay : IOverlay
{
	/// <summary>
	/// Current steering angle.
	/// </summary>
	double SteeringAngle { get; }

	/// <summary>
	/// Steering angle <see cref="UnitTag"/>.
	/// </summary>
	UnitTag Unit { get; }
}

/// <summary>
/// <see cref="ISteeringAngleOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate ISteeringAngleOverlay SteeringAngleOverlayFactory(bool readDatum);
