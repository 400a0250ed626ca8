/*
 * Overlay exposing a distance as a double together with its UnitTag.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IOdometerOverlay : IOverlay
    {
        double Distance { get; }
        UnitTag Unit { get; }
    }
}
