/*
 * Composite overlay for the track and sport bottom band. Three child overlays, each made with the
 * same readDatum flag, go to the composite base in a fixed order with its overlay tag.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator;

public class VelratorTrackSportBottomOverlay : CompositeOverlayBase, IVelratorTrackSportBottomOverlay
{
    /// <summary>
    /// The factory null checks run while the array is being built, before the base constructor is
    /// called.
    /// </summary>
    public VelratorTrackSportBottomOverlay(
        ForcesBrakeAndThrottleOverlayFactory forcesBrakeAndThrottleOverlayFactory,
        GearOverlayFactory gearOverlayFactory,
        TachoEngineStartStopOverlayFactory tachoEngineStartStopOverlayFactory,
        bool readDatum)
        : base(
            new IOverlay[]
            {
                forcesBrakeAndThrottleOverlayFactory.ThrowIfNull(nameof(forcesBrakeAndThrottleOverlayFactory)).Invoke(readDatum),
                gearOverlayFactory.ThrowIfNull(nameof(gearOverlayFactory)).Invoke(readDatum),
                tachoEngineStartStopOverlayFactory.ThrowIfNull(nameof(tachoEngineStartStopOverlayFactory)).Invoke(readDatum),
            },
            new OverlayTag("com.qualefen.overlay.gm.tracksportbottom"))
    {
    }

    /// <summary>
    /// Indices 0 to 2 must match the constructor's array order, or the cast can throw
    /// InvalidCastException.
    /// </summary>
    public IForcesBrakeAndThrottleOverlay ForcesBrakeAndThrottleOverlay => (IForcesBrakeAndThrottleOverlay)Overlays[0];

    public IGearOverlay GearOverlay => (IGearOverlay)Overlays[1];

    public ITachoEngineStartStopOverlay TachoEngineStartStopOverlay => (ITachoEngineStartStopOverlay)Overlays[2];
}
