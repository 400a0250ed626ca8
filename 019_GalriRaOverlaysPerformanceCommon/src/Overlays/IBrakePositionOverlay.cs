namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// <see cref="IBrakePositionOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IBrakePositionOverlay BrakePositionOverlayFactory(bool readDatum);
