/*
 * Describes a bottom overlay that is itself an IOverlay and exposes four child overlays through
 * get-only properties: a combined forces, brake and throttle overlay, plus gear, hybrid powertrain
 * and charge.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    public interface IEvtenixTrackSportBottomOverlay : IOverlay
    {
        /// <summary>
        /// Forces, brake and throttle come as one composite here instead of separate overlays.
        /// </summary>
        global::GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common.IForcesBrakeAndThrottleOverlay ForcesBrakeAndThrottleOverlay { get; }
        global::GalriRa.Overlays.Performance.Common.Overlays.IGearOverlay GearOverlay { get; }
        IHybridPowertrainOverlay HybridPowertrainOverlay { get; }
        IChargeIndicatorOverlay ChargeIndicatorOverlay { get; }
    }
}
