namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a friction bubble overlay.
/// </summary>
public interface IFrictionBubbleOverlay : IOverlay
{
	/// <summary>
	/// Backing <see cref="UnitTag"/> of the <see cref="LateralAcceleration"/> and
	/// <see cref="LongitudinalAcceleration"/> collections.
	/// </summary>
	UnitTag UnitTag { get; }

	/// <summary>
	/// Current lateral acceleration.
	/// </summary>
	double LateralAcceleration { get; }

	/// <summary>
	/// Current longitudinal acceleration.
	/// </summary>
	double LongitudinalAcceleration { get; }

	/// <summary>
	/// The time of the latest sample.
	/// </summary>
	TimeSpan LastSampleTime { get; }

	/// <summary>
	/// Lateral <see cref="OverlayValue"/> buffer.
	/// </summary>
	IEnumerator<OverlayValue> LateralOverlayValueBuffer { get; }

	/// <summary>
	/// Longitudinal <see cref="OverlayValue"/> buffer.
	/// </summary>
	IEnumerator<OverlayValue> LongitudinalOverlayValueBuffer { get; }
}

/// <summary>
/// <see cref="IFrictionBubbleOverlay"/> delegate factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
/// <param name="minimumInterval">
/// Minimum time difference between samples, 
/// use <see cref="IFrictionBubbleOverlay.LastSampleTime"/> to increment a global timer.
/// </param>
public delegate IFrictionBubbleOverlay FrictionBubbleOverlayFactory(
	bool readDatum,
	TimeSpan? minimumInterval = null);
