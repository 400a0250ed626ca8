/*
 * Builds the Evtenix track sport bottom composite from four children. The first is a nested
 * forces, brake and throttle composite taken from the Common namespace, followed by gear, hybrid
 * powertrain and charge indicator overlays. Each factory is null-checked and invoked with the
 * shared readDatum flag, and the accessors cast the children back by array position, so the array
 * order fixes indexes 0 to 3.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix
{
    public class EvtenixTrackSportBottomOverlay :
        CompositeOverlayBase,
        IEvtenixTrackSportBottomOverlay
    {
        /// <summary>
        /// The Common qualifier resolves the factory and interface types from the common composite
        /// namespace.
        /// </summary>
        public EvtenixTrackSportBottomOverlay(
            Common.ForcesBrakeAndThrottleOverlayFactory
                forcesBrakeAndThrottleOverlayFactory,
            GearOverlayFactory gearOverlayFactory,
            HybridPowertrainOverlayFactory hybridPowertrainOverlayFactory,
            ChargeIndicatorOverlayFactory chargeIndicatorOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            forcesBrakeAndThrottleOverlayFactory.ThrowIfNull(nameof(forcesBrakeAndThrottleOverlayFactory))
                .Invoke(readDatum),
            gearOverlayFactory.ThrowIfNull(nameof(gearOverlayFactory)).Invoke(readDatum),
            hybridPowertrainOverlayFactory.ThrowIfNull(nameof(hybridPowertrainOverlayFactory)).Invoke(readDatum),
            chargeIndicatorOverlayFactory.ThrowIfNull(nameof(chargeIndicatorOverlayFactory)).Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.tracksportbottom"))
        {
        }

        /// <summary>
        /// The forces, brake and throttle overlays are reached through this nested composite, not
        /// as direct children.
        /// </summary>
        public Common.IForcesBrakeAndThrottleOverlay ForcesBrakeAndThrottleOverlay =>
            (Common.IForcesBrakeAndThrottleOverlay) Overlays[0];

        public IGearOverlay GearOverlay => (IGearOverlay) Overlays[1];

        public IHybridPowertrainOverlay HybridPowertrainOverlay => (IHybridPowertrainOverlay) Overlays[2];

        public IChargeIndicatorOverlay ChargeIndicatorOverlay => (IChargeIndicatorOverlay) Overlays[3];
    }
}
