/*
 * Builds the Evtenix timing bottom composite from six child overlays: brake, throttle, a hybrid
 * powertrain overlay, charge indicator, gear and forces magnitude. Each factory is null-checked
 * and invoked with the shared readDatum flag, and the accessors cast the children back by
 * position. It uses the same overlay tag string as the common timing bottom composite, so the tag
 * alone does not tell the two apart.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    public class EvtenixTimingBottomOverlay : CompositeOverlayBase, IEvtenixTimingBottomOverlay
    {
        /// <summary>
        /// Brake is at index 0 and throttle at 1, the reverse of the common timing bottom
        /// composite, and the accessors below rely on this order.
        /// </summary>
        public EvtenixTimingBottomOverlay(
            BrakePositionOverlayFactory brakePositionOverlayFactory,
            ThrottlePositionOverlayFactory throttlePositionOverlayFactory,
            HybridPowertrainOverlayFactory hybridPowertrainOverlayFactory,
            ChargeIndicatorOverlayFactory chargeIndicatorOverlayFactory,
            GearOverlayFactory gearOverlayFactory,
            ForcesMagnitudeOverlayFactory forcesMagnitudeOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            brakePositionOverlayFactory.ThrowIfNull(nameof(brakePositionOverlayFactory)).Invoke(readDatum),
            throttlePositionOverlayFactory.ThrowIfNull(nameof(throttlePositionOverlayFactory)).Invoke(readDatum),
            hybridPowertrainOverlayFactory.ThrowIfNull(nameof(hybridPowertrainOverlayFactory)).Invoke(readDatum),
            chargeIndicatorOverlayFactory.ThrowIfNull(nameof(chargeIndicatorOverlayFactory)).Invoke(readDatum),
            gearOverlayFactory.ThrowIfNull(nameof(gearOverlayFactory)).Invoke(readDatum),
            forcesMagnitudeOverlayFactory.ThrowIfNull(nameof(forcesMagnitudeOverlayFactory)).Invoke(readDatum)
        },
            new OverlayTag("com.qualefen.overlay.gm.timingbottom"))
        {
        }

        public IBrakePositionOverlay BrakePositionOverlay => (IBrakePositionOverlay) Overlays[0];

        public IThrottlePositionOverlay ThrottlePositionOverlay => (IThrottlePositionOverlay) Overlays[1];

        /// <summary>
        /// Returns the hybrid powertrain child, whose own members are reached through its
        /// interface.
        /// </summary>
        public IHybridPowertrainOverlay HybridPowertrainOverlay => (IHybridPowertrainOverlay) Overlays[2];

        public IChargeIndicatorOverlay ChargeIndicatorOverlay => (IChargeIndicatorOverlay) Overlays[3];

        public IGearOverlay GearOverlay => (IGearOverlay) Overlays[4];

        public IForcesMagnitudeOverlay ForcesMagnitudeOverlay => (IForcesMagnitudeOverlay) Overlays[5];
    }
}
