namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a brake position overlay.
/// </summary>
public interface IBrakePositionOverlay : IGradientPositionOverlay
{
}

/// <summary>
/// <see cref="IBrakePositionOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IBrakePositionOverlay BrakePositionOverlayFactory(bool readDatum);
