/*
 * Keys for overlay renderers. Speed, throttle and brake each have a sport and a timing variant,
 * and time delta has indicator and textual forms.
 */
namespace GalriRa.Overlays.Performance.Osprey
{
    public enum OverlayRendererKeys
    {
        GMDigitalVehicleSpeedSport,
        GMDigitalVehicleSpeedTiming,
        GMThrottleSport,
        GMThrottleTiming,
        GMBrakeSport,
        GMBrakeTiming,
        GMTimeDeltaIndicator,
        GMTimeDeltaTextual,
        GMForcesBrakeAndThrottleOnTrackPassenger
    }
}
