using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    /// <summary>
    /// Eight children share one top band, 80 canvas units tall on the Evtenix track screen and 81
    /// on the Velrator one.
    /// </summary>
    public interface ITrackTopOverlay : IOverlay
    {
        ILapTimeOverlay LapTime { get; }
        ITimeDeltaOverlay TimeDeltaOverlay { get; }
        IVehicleSpeedOverlay VehicleSpeedOverlay { get; }
        IActiveHandlingOverlay ActiveHandlingOverlay { get; }
        IPerformanceTractionModeOverlay PerformanceTractionModeOverlay { get; }
        IDriveModeOverlay DriveModeOverlay { get; }
        ITrackMapOverlay TrackMapOverlay { get; }
        ISteeringAngleOverlay SteeringAngleOverlay { get; }
    }
}
