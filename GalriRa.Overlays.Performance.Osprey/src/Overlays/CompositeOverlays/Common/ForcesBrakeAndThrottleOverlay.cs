/*
 * Builds one composite overlay from four child overlays: friction bubble, brake position, throttle
 * position and forces magnitude. Each child comes from a factory that is null-checked and then
 * invoked with the same readDatum flag. The children go to the base class in a fixed order, and
 * the typed properties read them back by index, so the array order and those indexes must change
 * together.
 */
using System;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public class
        ForcesBrakeAndThrottleOverlay : CompositeOverlayBase, IForcesBrakeAndThrottleOverlay
    {
        /// <summary>
        /// The friction bubble factory is the only one here that also gets a TimeSpan, 100
        /// milliseconds. A null factory throws while the base arguments are being built, before the
        /// base constructor runs.
        /// </summary>
        public ForcesBrakeAndThrottleOverlay(
            FrictionBubbleOverlayFactory frictionBubbleOverlayFactory,
            BrakePositionOverlayFactory brakePositionOverlayFactory,
            ThrottlePositionOverlayFactory throttlePositionOverlayFactory,
            ForcesMagnitudeOverlayFactory forcesMagnitudeOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            frictionBubbleOverlayFactory.ThrowIfNull(nameof(frictionBubbleOverlayFactory))
                .Invoke(readDatum, TimeSpan.FromMilliseconds(100.0)),
            brakePositionOverlayFactory.ThrowIfNull(nameof(brakePositionOverlayFactory)).Invoke(readDatum),
            throttlePositionOverlayFactory.ThrowIfNull(nameof(throttlePositionOverlayFactory)).Invoke(readDatum),
            forcesMagnitudeOverlayFactory.ThrowIfNull(nameof(forcesMagnitudeOverlayFactory)).Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.forcesbrakeandthrottle"))
        {
        }

        /// <summary>
        /// Each accessor casts by position, so a reordered array makes the cast throw when the
        /// property is read.
        /// </summary>
        public IFrictionBubbleOverlay FrictionBubbleOverlay => (IFrictionBubbleOverlay) Overlays[0];

        public IBrakePositionOverlay BrakePositionOverlay => (IBrakePositionOverlay) Overlays[1];

        public IThrottlePositionOverlay ThrottlePositionOverlay => (IThrottlePositionOverlay) Overlays[2];

        public IForcesMagnitudeOverlay ForcesMagnitudeOverlay => (IForcesMagnitudeOverlay) Overlays[3];
    }
}
