/*
 * Groups five child overlays into one composite under the timing bottom tag: throttle, brake,
 * forces magnitude, gear and tacho. Every child is made by invoking its null-checked factory with
 * the same readDatum flag. The accessors read the children by position, so the constructor array
 * order and indexes 0 to 4 must stay in step.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public class TimingBottomOverlay :
        CompositeOverlayBase, ITimingBottomOverlay
    {
        /// <summary>
        /// Throttle comes before brake here, while the Evtenix timing bottom composite puts brake
        /// first, so the two accessors use swapped indexes between the classes.
        /// </summary>
        public TimingBottomOverlay(
            ThrottlePositionOverlayFactory throttlePositionOverlayFactory,
            BrakePositionOverlayFactory brakePositionOverlayFactory,
            ForcesMagnitudeOverlayFactory forcesMagnitudeOverlayFactory,
            GearOverlayFactory gearOverlayFactory,
            TachoEngineStartStopOverlayFactory tachoEngineStartStopOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            throttlePositionOverlayFactory.ThrowIfNull(nameof(throttlePositionOverlayFactory)).Invoke(readDatum),
            brakePositionOverlayFactory.ThrowIfNull(nameof(brakePositionOverlayFactory)).Invoke(readDatum),
            forcesMagnitudeOverlayFactory.ThrowIfNull(nameof(forcesMagnitudeOverlayFactory)).Invoke(readDatum),
            gearOverlayFactory.ThrowIfNull(nameof(gearOverlayFactory)).Invoke(readDatum),
            tachoEngineStartStopOverlayFactory.ThrowIfNull(nameof(tachoEngineStartStopOverlayFactory))
                .Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.timingbottom"))
        {
        }

        public IThrottlePositionOverlay ThrottlePositionOverlay => (IThrottlePositionOverlay) Overlays[0];

        public IBrakePositionOverlay BrakePositionOverlay => (IBrakePositionOverlay) Overlays[1];

        public IForcesMagnitudeOverlay ForcesMagnitudeOverlay => (IForcesMagnitudeOverlay) Overlays[2];

        public IGearOverlay GearOverlay => (IGearOverlay) Overlays[3];

        public ITachoEngineStartStopOverlay TachoEngineStartStopOverlay => (ITachoEngineStartStopOverlay) Overlays[4];
    }
}
