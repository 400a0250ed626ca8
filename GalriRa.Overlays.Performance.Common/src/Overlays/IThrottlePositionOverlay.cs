namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a throttle position overlay.
/// </summary>
public interface IThrottlePositionOverlay : IGradientPositionOverlay
{
}

/// <summary>
/// <see cref="IThrottlePositionOverlay"/> factory.
/// </summary>
/// <param name="readDatum">Defines overlay context.</param>
public delegate IThrottlePositionOverlay ThrottlePositionOverlayFactory(bool readDatum);
