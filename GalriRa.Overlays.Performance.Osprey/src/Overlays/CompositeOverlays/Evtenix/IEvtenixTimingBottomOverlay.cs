/*
 * Describes a bottom overlay that is itself an IOverlay and exposes six child overlays through
 * get-only properties: brake, throttle, hybrid powertrain, charge, gear and forces magnitude.
 */
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    public interface IEvtenixTimingBottomOverlay : IOverlay
    {
        /// <summary>
        /// The global:: prefix resolves these names from the root namespace, so they bind to the
        /// Common.Overlays types.
        /// </summary>
        global::GalriRa.Overlays.Performance.Common.Overlays.IBrakePositionOverlay BrakePositionOverlay { get; }
        global::GalriRa.Overlays.Performance.Common.Overlays.IThrottlePositionOverlay ThrottlePositionOverlay { get; }
        IHybridPowertrainOverlay HybridPowertrainOverlay { get; }
        IChargeIndicatorOverlay ChargeIndicatorOverlay { get; }
        global::GalriRa.Overlays.Performance.Common.Overlays.IGearOverlay GearOverlay { get; }
        IForcesMagnitudeOverlay ForcesMagnitudeOverlay { get; }
    }
}
