/*
 * Overlay exposing a temperature as a double together with the UnitTag it is expressed in.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IAmbientAirTemperatureOverlay : IOverlay
    {
        double Temperature { get; }
        UnitTag Unit { get; }
    }

}
