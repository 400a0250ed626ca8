/*
 * Composite of a tachometer with engine start-stop and an electric-vehicle power gauge, plus an
 * IsHybrid flag reported alongside them.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays
{
    public interface IHybridPowertrainOverlay : IOverlay
    {
        ITachoEngineStartStopOverlay TachoOverlay { get; }
        IElectricVehiclePowerGaugeOverlay ElectricVehiclePowerGaugeOverlay { get; }
        bool IsHybrid { get; }
    }
}
