namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a time delta overlay.
/// </summary>
public interface ITimeDeltaOverlay : IOverlay
{
	/// <summary>
	/// The current time delta.
	/// </summary>
	TimeSpan? Delta { get; }
}

/// <summary>
/// <see cref="ITimeDeltaOverlay"/> delegate factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate ITimeDeltaOverlay TimeDeltaOverlayFactory(bool readDatum);
