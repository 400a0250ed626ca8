namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// <see cref="IThrottlePositionOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IThrottlePositionOverlay ThrottlePositionOverlayFactory(bool readDatum);
