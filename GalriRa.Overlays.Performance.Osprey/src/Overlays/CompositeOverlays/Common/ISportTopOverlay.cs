/*
 * Composite for the sport screen's top band, grouping speed, odometer and date-time children; the
 * Velrator sport layout places it.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public interface ISportTopOverlay : IOverlay
    {
        IVehicleSpeedOverlay VehicleSpeedOverlay { get; }
        IOdometerOverlay OdometerOverlay { get; }
        IDateTimeOverlay DateTimeOverlay { get; }
    }
}
