/*
 * Groups vehicle speed, odometer and date-time overlays into one composite under the sport top
 * tag, creating each from a null-checked factory with the shared readDatum flag. The properties
 * below return the children by array position, so the constructor's order fixes their indexes.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public class SportTopOverlay : CompositeOverlayBase, ISportTopOverlay
    {
        public SportTopOverlay(
            VehicleSpeedOverlayFactory vehicleSpeedOverlayFactory,
            OdometerOverlayFactory odometerOverlayFactory,
            DateTimeOverlayFactory dateTimeOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            vehicleSpeedOverlayFactory.ThrowIfNull(nameof(vehicleSpeedOverlayFactory)).Invoke(readDatum),
            odometerOverlayFactory.ThrowIfNull(nameof(odometerOverlayFactory)).Invoke(readDatum),
            dateTimeOverlayFactory.ThrowIfNull(nameof(dateTimeOverlayFactory)).Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.sporttop"))
        {
        }

        /// <summary>
        /// Positions 0, 1 and 2 match speed, odometer and date-time in the constructor array.
        /// </summary>
        public IVehicleSpeedOverlay VehicleSpeedOverlay => (IVehicleSpeedOverlay) Overlays[0];

        public IOdometerOverlay OdometerOverlay => (IOdometerOverlay) Overlays[1];

        public IDateTimeOverlay DateTimeOverlay => (IDateTimeOverlay) Overlays[2];
    }
}
