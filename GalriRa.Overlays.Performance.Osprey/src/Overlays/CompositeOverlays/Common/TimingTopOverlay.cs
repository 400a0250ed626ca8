/*
 * Composite overlay for the timing top band. The constructor asks each of five child factories for
 * an overlay with the same readDatum flag, then passes them in a fixed order to the composite base
 * along with its overlay tag. The typed properties read the children back by position.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;

public class TimingTopOverlay : CompositeOverlayBase, ITimingTopOverlay
{
    /// <summary>
    /// The null checks run inside the array initializer, so a null factory throws before the base
    /// constructor is called.
    /// </summary>
    public TimingTopOverlay(
        VehicleSpeedOverlayFactory vehicleSpeedOverlayFactory,
        DriveModeOverlayFactory driveModeOverlayFactory,
        PerformanceTractionModeOverlayFactory performanceTractionModeOverlayFactory,
        ActiveHandlingOverlayFactory activeHandlingOverlayFactory,
        PerformanceTimersCompositeOverlayFactory performanceTimersOverlayFactory,
        bool readDatum)
        : base(
            new IOverlay[]
            {
                vehicleSpeedOverlayFactory.ThrowIfNull(nameof(vehicleSpeedOverlayFactory)).Invoke(readDatum),
                driveModeOverlayFactory.ThrowIfNull(nameof(driveModeOverlayFactory)).Invoke(readDatum),
                performanceTractionModeOverlayFactory.ThrowIfNull(nameof(performanceTractionModeOverlayFactory)).Invoke(readDatum),
                activeHandlingOverlayFactory.ThrowIfNull(nameof(activeHandlingOverlayFactory)).Invoke(readDatum),
                performanceTimersOverlayFactory.ThrowIfNull(nameof(performanceTimersOverlayFactory)).Invoke(readDatum),
            },
            new OverlayTag("com.qualefen.overlay.gm.timingtop"))
    {
    }

    /// <summary>
    /// Each property casts the child at a fixed index, so the indices must follow the constructor's
    /// array order; changing one without the other can make the cast throw InvalidCastException.
    /// </summary>
    public IVehicleSpeedOverlay VehicleSpeedOverlay => (IVehicleSpeedOverlay)Overlays[0];

    public IDriveModeOverlay DriveModeOverlay => (IDriveModeOverlay)Overlays[1];

    public IPerformanceTractionModeOverlay PerformanceTractionModeOverlay => (IPerformanceTractionModeOverlay)Overlays[2];

    public IActiveHandlingOverlay ActiveHandlingOverlay => (IActiveHandlingOverlay)Overlays[3];

    public IPerformanceTimersCompositeOverlay PerformanceTimersCompositeOverlay => (IPerformanceTimersCompositeOverlay)Overlays[4];
}
