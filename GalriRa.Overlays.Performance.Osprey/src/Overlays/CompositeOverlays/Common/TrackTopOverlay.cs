/*
 * Composite overlay for the track top band, built from eight child overlays that are created in
 * the constructor and handed to the composite base in a fixed order with its overlay tag. Seven of
 * the children get the readDatum flag, while the track map comes from a parameterless factory.
 * Typed properties read the children back by index.
 */
using System;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;

public class TrackTopOverlay : CompositeOverlayBase, ITrackTopOverlay
{
    /// <summary>
    /// The track map factory is invoked without readDatum, so that child is built the same way
    /// whatever the flag is.
    /// </summary>
    public TrackTopOverlay(
        LapTimeOverlayFactory lapTimeOverlayFactory,
        TimeDeltaOverlayFactory timeDeltaOverlayFactory,
        VehicleSpeedOverlayFactory vehicleSpeedOverlayFactory,
        ActiveHandlingOverlayFactory activeHandlingOverlayFactory,
        PerformanceTractionModeOverlayFactory performanceTractionModeOverlayFactory,
        DriveModeOverlayFactory driveModeOverlayFactory,
        Func<ITrackMapOverlay> trackMapOverlayFactory,
        SteeringAngleOverlayFactory steeringAngleOverlayFactory,
        bool readDatum)
        : base(
            new IOverlay[]
            {
                lapTimeOverlayFactory.ThrowIfNull(nameof(lapTimeOverlayFactory)).Invoke(readDatum),
                timeDeltaOverlayFactory.ThrowIfNull(nameof(timeDeltaOverlayFactory)).Invoke(readDatum),
                vehicleSpeedOverlayFactory.ThrowIfNull(nameof(vehicleSpeedOverlayFactory)).Invoke(readDatum),
                activeHandlingOverlayFactory.ThrowIfNull(nameof(activeHandlingOverlayFactory)).Invoke(readDatum),
                performanceTractionModeOverlayFactory.ThrowIfNull(nameof(performanceTractionModeOverlayFactory)).Invoke(readDatum),
                driveModeOverlayFactory.ThrowIfNull(nameof(driveModeOverlayFactory)).Invoke(readDatum),
                trackMapOverlayFactory.ThrowIfNull(nameof(trackMapOverlayFactory)).Invoke(),
                steeringAngleOverlayFactory.ThrowIfNull(nameof(steeringAngleOverlayFactory)).Invoke(readDatum),
            },
            new OverlayTag("com.qualefen.overlay.gm.tracktop"))
    {
    }

    /// <summary>
    /// Indices 0 to 7 follow the array order in the constructor; changing either side alone can
    /// make the cast throw InvalidCastException.
    /// </summary>
    public ILapTimeOverlay LapTime => (ILapTimeOverlay)Overlays[0];

    public ITimeDeltaOverlay TimeDeltaOverlay => (ITimeDeltaOverlay)Overlays[1];

    public IVehicleSpeedOverlay VehicleSpeedOverlay => (IVehicleSpeedOverlay)Overlays[2];

    public IActiveHandlingOverlay ActiveHandlingOverlay => (IActiveHandlingOverlay)Overlays[3];

    public IPerformanceTractionModeOverlay PerformanceTractionModeOverlay => (IPerformanceTractionModeOverlay)Overlays[4];

    public IDriveModeOverlay DriveModeOverlay => (IDriveModeOverlay)Overlays[5];

    /// <summary>
    /// The track map sits at index 6, between drive mode and steering angle.
    /// </summary>
    public ITrackMapOverlay TrackMapOverlay => (ITrackMapOverlay)Overlays[6];

    public ISteeringAngleOverlay SteeringAngleOverlay => (ISteeringAngleOverlay)Overlays[7];
}
