/*
 * Exposes the battery propulsion display power level scaled by 100 as ElectricVehiclePower, so a
 * channel value of 0.42 becomes 42.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class ElectricVehiclePowerGaugeOverlay : SingleChannelOverlay, IElectricVehiclePowerGaugeOverlay
    {
        public ElectricVehiclePowerGaugeOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum)
            : base(ChannelTags.BatteryPropulsionDisplayPowerLevel.Value, overlaysUnitSchemeProvider, OverlayTags.ElectricVehiclePower, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        public double ElectricVehiclePower { get; private set; }

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // A missing value becomes NaN. Because NaN never equals anything, the check below
            // reports a change every time a missing value arrives.
            var electricVehiclePower = (value.HasValue ? value.Value.Value : double.NaN) * 100;
            if (electricVehiclePower == ElectricVehiclePower)
            {
                return false;
            }

            ElectricVehiclePower = electricVehiclePower;
            return true;
        }
    }
}
